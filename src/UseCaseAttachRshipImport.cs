/*
 * Imports use-case attach relationships from XMI by handing nearly every step to the
 * depends-relationship importer kept on the import context. This type adds no attribute, reference
 * or child element names of its own. The base importer's results are passed through, mostly
 * unchanged or copied into new collections. Three pieces of logic are its own.
 * CheckForModificationsOnTarget compares revision versions, GetLastRevisionId reads the newest
 * revision, and Initialize records deleted relationships before an import starts. All database
 * access goes through the NHibernate session on the context.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class UseCaseAttachRshipImport : EntityImportBase<UseCaseAttachRship, ImportContext>
    {

        /// <summary>
        /// The outcome rests entirely on the depends-relationship importer. Only a Failed result is
        /// passed on; every other state is reported as Succeeded.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(

            UseCaseAttachRship/*!*/ entity,

            object entityId,

            string oldId,

            EntityIdentifier parentEntity,

            string parentChildPropertyName,

            Dictionary<string, string>/*!*/ references,

            XmlReader xmlReader,

            ElementImportMode elementImportMode,

            ImportContext context)

        {

            // A failure stops the import of this entity at once, before the success path is
            // reached.
            if (context.IDependsRelationshipImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Failed)
                return RequiredReferencesState.Failed;


            return RequiredReferencesState.Succeeded;
        }





        public override void UpdateAttributes(UseCaseAttachRship entity, Dictionary<string, string> attributes, ImportContext/*!*/ context)
        {

            // With no attributes of its own, the incoming attribute dictionary is applied wholly
            // by the base importer.
            context.IDependsRelationshipImportInstance.UpdateAttributes(entity, attributes, context);
        }



        public override void ReadFileStreamReference(UseCaseAttachRship entity, XmlReader reader, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.ReadFileStreamReference(entity, reader, context);
        }





        public override void UpdateFileStream(UseCaseAttachRship entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {

            context.IDependsRelationshipImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);

        }




        /// <summary>
        /// The removeReferences flag goes through unchanged, so the base importer decides whether
        /// stale references are cleared.
        /// </summary>
        public override void UpdateReferences(UseCaseAttachRship entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {

            context.IDependsRelationshipImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }




        /// <summary>
        /// A Failed or Merged state from the base importer is returned as is. Otherwise, elements
        /// outside the entities namespace are skipped as Succeeded. Elements inside it must carry a
        /// type name. The switch has no cases, so any such child that has a type name also ends as
        /// Succeeded.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {

            ChildMergeState baseMergeState = context.IDependsRelationshipImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if (baseMergeState == ChildMergeState.Failed)
                return baseMergeState;
            if (baseMergeState == ChildMergeState.Merged)
                return baseMergeState;


            // Elements from other namespaces are not entity children, so they are accepted without
            // further reading.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
                return ChildMergeState.Succeeded;

            string entityTypeName = GetEntityTypeName(xmlReader);
            // A child in the entities namespace with no type name cannot be resolved to an entity
            // type, so the import stops with an ImportException.
            if (entityTypeName == null) throw new ImportException("Child entity must provide a type name.");

            switch (xmlReader.LocalName)
            {

            }
            return ChildMergeState.Succeeded;
        }






        public override void SetParent(UseCaseAttachRship entity, object parent, string parentChildPropertyName, ImportContext context)
        {

            context.IDependsRelationshipImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }



        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {

            return context.IDependsRelationshipImportInstance.SupportsUniqueIdentifiers(context);
        }

        /// <summary>
        /// All uuid, ouid and cuid getters and setters go through the base importer, so these
        /// identifiers are stored and read exactly as it handles them.
        /// </summary>
        public override void SetUuid(UseCaseAttachRship entity, string uuid, ImportContext context)
        {

            context.IDependsRelationshipImportInstance.SetUuid(entity, uuid, context);
        }

        public override string GetUuid(UseCaseAttachRship entity, ImportContext context)
        {

            return context.IDependsRelationshipImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(UseCaseAttachRship entity, string ouid, ImportContext context)
        {

            context.IDependsRelationshipImportInstance.SetOuid(entity, ouid, context);
        }

        public override string GetOuid(UseCaseAttachRship entity, ImportContext context)
        {

            return context.IDependsRelationshipImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(UseCaseAttachRship entity, string cuid, ImportContext context)
        {

            context.IDependsRelationshipImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(UseCaseAttachRship entity, ImportContext context)
        {

            return context.IDependsRelationshipImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(UseCaseAttachRship entity, bool value, ImportContext context)
        {

            context.IDependsRelationshipImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// This type recognises no child element names of its own. A local name counts as a child
        /// element only when the base importer accepts it.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            if (context.IDependsRelationshipImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The entity counts as modified on the target when its revision at the merge replication
        /// point has a lower EntityVersion than its current Version. For example, EntityVersion 3
        /// against Version 5 gives true. If no revision exists at that point, the result is false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(UseCaseAttachRship entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {

            UseCaseAttachRshipRevision targetRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (targetRevision != null)
            {
                if (targetRevision.EntityVersion < entity.Version)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Attribute equality is decided only by the base importer, since no extra attributes exist
        /// to compare here.
        /// </summary>
        public override bool CheckEqualityOnAttributes(UseCaseAttachRship entity, Dictionary<string, string>/*!*/ attributes, ImportContext context)
        {
            if (!context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Any state other than Equal, as returned by the base importer, is passed on unchanged.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(UseCaseAttachRship entity, Dictionary<string, string>/*!*/ references, ImportContext context)
        {

            ComparisionState baseState = context.IDependsRelationshipImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (baseState != ComparisionState.Equal)
            {
                return baseState;
            }
            return ComparisionState.Equal;
        }
        /// <summary>
        /// The preliminary file stream check likewise relies only on the base importer.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(UseCaseAttachRship entity, XmlReader reader, ImportContext context)
        {

            ComparisionState baseState = context.IDependsRelationshipImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (baseState != ComparisionState.Equal)
            {
                return baseState;
            }
            return ComparisionState.Equal;
        }
        public override bool CheckEqualityOnFileStreams(UseCaseAttachRship entity, string fileStreamColumnName, XmlReader reader, ImportContext/*!*/ context)
        {
            if (!context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The base importer's attributes are copied into a new dictionary, so the returned
        /// collection belongs to the caller.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            {
                foreach (var elem in context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context))
                    attributes.Add(elem.Key, elem.Value); ;
            }
            return attributes;
        }

        /// <summary>
        /// References are copied the same way. The local variable holds reference entries despite
        /// its name.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            {
                foreach (var elem in context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context))
                    attributes.Add(elem.Key, elem.Value); ;
            }
            return attributes;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {

            context.IDependsRelationshipImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {

            context.IDependsRelationshipImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// The out value is reset to null first. It is true only when the base importer can convert
        /// the attribute value.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext/*!*/ context, out object/*!*/ value)
        {
            value = null;
            if (context.IDependsRelationshipImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the revision point id of the newest revision. If there is none, it falls back to
        /// the base class's result.
        /// </summary>
        public override long GetLastRevisionId(UseCaseAttachRship/*!*/ entity, ImportContext/*!*/ context)
        {

            UseCaseAttachRshipRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.UseCaseAttachRshipRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Deleted relationships are gathered only for a normal import with no conflict resolution
        /// mode. In a revision import, or when conflict resolution is set, nothing is recorded.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {

            if (context.Configuration.ImportMode != ImportMode.RevisionImport
                && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.None)
            {
                // The deleted revisions are fetched through the context's session and limited to
                // the target project's uuid.
                foreach (UseCaseAttachRshipRevision entity in UseCaseAttachRshipRevisionExtension.GetDeletedEntities((UseCaseAttachRship)null, context.NHibernateSession, context.TargetProjectUuid))
                {
                    // The three string arguments are left empty, so each deleted entity is
                    // identified by its type, its entity id and its revision point id.
                    EntityRevisionImportIdentifier entityIdentifier =
        new EntityRevisionImportIdentifier(typeof(UseCaseAttachRship), entity.UseCaseAttachRshipId, string.Empty, string.Empty, string.Empty, entity.UseCaseAttachRshipRevisionPointId);
                    // Each deleted entity is registered in the import information, where the rest
                    // of the import can find it.
                    context.ImportInformation.AddDeletedEntity(entityIdentifier);
                }
            }
        }

        /// <summary>
        /// Names are yielded lazily from the base importer, so its list is read only when the
        /// caller enumerates.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {

            foreach (var elem in context.IDependsRelationshipImportInstance.GetReferenceNames(context))
                yield return elem;
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {

            foreach (var elem in context.IDependsRelationshipImportInstance.GetAttributeNames(context))
                yield return elem;
        }

        /// <summary>
        /// Single child collection names also come only from the base importer.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {

            foreach (var elem in context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context))
                yield return elem;
        }

        /// <summary>
        /// The base importer clears the required references, matching UpdateRequiredReferences,
        /// which it also handles.
        /// </summary>
        public override void ResetRequiredReferences(UseCaseAttachRship entity, ImportContext context)
        {

            context.IDependsRelationshipImportInstance.ResetRequiredReferences(entity, context);
        }

        /// <summary>
        /// The check is left to the base class, with nothing added for this type.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }


    }
}
