/*
 * Imports AbstractModelActivityGroup entities from an XMI-based exchange by forwarding most import
 * steps to the shared element importer held in the context's IElementImportInstance. The type adds
 * its own logic in a few places. MergeChildElement sorts out children that the shared importer did
 * not merge. CheckForModificationsOnTarget and GetLastRevisionId read the entity's revision
 * history through the context's NHibernate session. Initialize registers deleted entities with the
 * import information. The ImportContext carries the session, configuration and shared importer
 * used by every override.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using NHibernate;
using NHibernate.Linq;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Typed on AbstractModelActivityGroup and ImportContext, so each override receives the
    /// concrete entity and the context that exposes the shared importer.
    /// </summary>
    public class AbstractModelActivityGroupImport : EntityImportBase<AbstractModelActivityGroup, ImportContext>
    {
        /// <summary>
        /// Every argument, including the XmlReader and its current position, is passed through, so
        /// the shared importer reads from the same reader state as the caller.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(AbstractModelActivityGroup entity, Object entityId, String oldId, EntityIdentifier parentEntity, String parentChildPropertyName, Dictionary<String, String> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // The shared importer's state is passed on unchanged, so callers see whether a
            // required reference is still missing.
            return context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context);
        }

        public override void UpdateAttributes(AbstractModelActivityGroup entity, Dictionary<String, String> attributes, ImportContext context)
        {
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
        }

        public override void ReadFileStreamReference(AbstractModelActivityGroup entity, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        public override void UpdateFileStream(AbstractModelActivityGroup entity, String fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        public override void UpdateReferences(AbstractModelActivityGroup entity, String oldId, Dictionary<String, String> references, Boolean removeReferences, ImportContext context)
        {
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, String xmiId, String uuid, String ouid, String cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // The shared importer gets the first chance at each child; if it updated the element
            // or a stubbed reference, its state is returned and this type adds nothing.
            ChildMergeState base_childMergeState = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);

            if (base_childMergeState == ChildMergeState.ElementUpdated || base_childMergeState == ChildMergeState.StubbedReferenceUpdated)
                return base_childMergeState;

            // A child outside the configured entities namespace is not an entity element and is
            // handed back as WriteupChild.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.WriteupChild;
            }

            String entityTypeName = GetEntityTypeName(xmlReader);
            // A child in the entities namespace without a type name cannot be resolved, so the
            // import stops with an ImportException.
            if (entityTypeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }


            // No child entity type is matched here even when a type name is present, so every path
            // that reaches this point returns WriteupChild.
            return ChildMergeState.WriteupChild;
        }
        public override void SetParent(AbstractModelActivityGroup entity, Object parent, String parentChildPropertyName, ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        public override Boolean SupportsUniqueIdentifiers(ImportContext context)
        {
           return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        /// <summary>
        /// The uuid, ouid and cuid accessors and SetIsStub below all store and read identifiers
        /// through the shared importer, so this type keeps no identifier state of its own.
        /// </summary>
        public override void SetUuid(AbstractModelActivityGroup entity, String uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        public override String GetUuid(AbstractModelActivityGroup entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(AbstractModelActivityGroup entity, String ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        public override String GetOuid(AbstractModelActivityGroup entity, ImportContext context)
        {
           return context.IElementImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(AbstractModelActivityGroup entity, String cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        public override String GetCuid(AbstractModelActivityGroup entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);           
        }

        public override void SetIsStub(AbstractModelActivityGroup entity, Boolean value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        public override Boolean IsXmiChildElement(String localName, ImportContext context)
        {
            // True only when the shared importer recognises the local name; this type adds no
            // child element names of its own.
            if (context.IElementImportInstance.IsXmiChildElement(localName, context))
                return true;

            return false;
        }

        public override Boolean CheckForModificationsOnTarget(AbstractModelActivityGroup entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Finds the revision recorded at the merge replication point; if one exists and its
            // EntityVersion is lower than the entity's current Version, the entity changed on the
            // target after that point. Example: a revision at version 3 and an entity at version 5
            // gives true, while equal versions or no revision gives false.
            AbstractModelActivityGroupRevision entityRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (entityRevision != null && entityRevision.EntityVersion < entity.Version)
            {
                return true;
            }
            return false;     
        }

        public override bool CheckEqualityOnAttributes(AbstractModelActivityGroup entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Equality rests only on the shared importer's attribute check; no type-specific
            // attributes are compared.
            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
                return false;


            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(AbstractModelActivityGroup entity, Dictionary<string, string> references, ImportContext context)
        {
            // A non-Equal state is returned as is and Equal otherwise, so the result always
            // matches the shared importer's.
            ComparisionState result = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (result != ComparisionState.Equal)
                return result;

            return ComparisionState.Equal;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(AbstractModelActivityGroup entity, XmlReader reader, ImportContext context)
        {
            // As with references, the shared importer's preliminary file stream state is returned
            // unchanged in every case.
            ComparisionState result = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (result != ComparisionState.Equal)
                return result;

            return ComparisionState.Equal;
        }

        public override Boolean CheckEqualityOnFileStreams(AbstractModelActivityGroup entity, String fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
                return false;

            return true;
        }

        public override Dictionary<String, String> GetAttributes(Dictionary<String, String> xmlAttributes, ImportContext context)
        {
            // Copies the shared importer's pairs into a new dictionary owned by the caller; Add
            // throws if the same key is enumerated twice.
            Dictionary<String, String> result = new Dictionary<String, String>();
            foreach (var item in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                result.Add(item.Key, item.Value);
            }
            return result;
        }

        public override Dictionary<String, String> GetReferences(Dictionary<String, String> xmlReferences, ImportContext context)
        {
            // Same copy as GetAttributes, applied to references.
            Dictionary<String, String> result = new Dictionary<String, String>();
            foreach (var item in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                result.Add(item.Key, item.Value);
            }
            return result; ;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        public override Boolean TryGetValue(String attributeName, String attributeValue, ImportContext context, out Object value)
        {
            // The out parameter has to be assigned before the call; the shared importer's out
            // value is what the caller receives in both outcomes.
            value = null;

            if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
                return true;

            return false;
        }

        public override Int64 GetLastRevisionId(AbstractModelActivityGroup entity, ImportContext context)
        {
            // Uses the revision point id of the entity's last revision; with no revision, the base
            // class supplies the id.
            AbstractModelActivityGroupRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
                return revision.AbstractModelActivityGroupRevisionPointId;

            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are collected only when the import is not in Revision mode and
            // conflicts are resolved directly.
            if (context.Configuration.ImportMode != ImportMode.Revision && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Direct)
            {
                // Each AbstractModelActivityGroup revision reported as deleted for the target
                // project is turned into a deleted-entity entry in the import information.
                foreach (AbstractModelActivityGroupRevision revision in AbstractModelActivityGroupRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
                {
                    // The identifier carries the entity id and the revision point id; its three
                    // string parts are left empty.
                    EntityRevisionImportIdentifier identifier = new EntityRevisionImportIdentifier(typeof(AbstractModelActivityGroup), revision.AbstractModelActivityGroupId, String.Empty, String.Empty, String.Empty, revision.AbstractModelActivityGroupRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(identifier);
                }
            }
        }


        public override IEnumerable<String> GetReferenceNames(ImportContext context)
        {
            // An iterator, so the shared importer is asked for names only once the caller
            // enumerates, and the names are yielded in its order.
            foreach (var item in context.IElementImportInstance.GetReferenceNames(context))
                yield return item;

            yield break;
        }

        public override IEnumerable<String> GetAttributeNames(ImportContext context)
        {
            foreach (var item in context.IElementImportInstance.GetAttributeNames(context))
                yield return item;

            yield break;
        }

        public override IEnumerable<String> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (var item in context.IElementImportInstance.GetSingleChildCollectionNames(context))
                yield return item;

            yield break;
        }

        public override void ResetRequiredReferences(AbstractModelActivityGroup entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Unlike the other overrides, this defers to the base class rather than the shared
            // importer.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
