/*
 * Imports MultiReviewAttachmentRship entities from XMI by passing nearly every step to
 * context.IDependsRelationshipImportInstance. Its own logic covers revision history, child-element
 * checks and deleted-entity registration. Delegate results are mostly passed through: an
 * Unresolved reference state stops resolution, and any comparison result other than Equal is
 * returned unchanged. Initialize, when the import does not create fresh entities and conflict
 * resolution is Simple, registers the deleted revisions of the target project with
 * ImportInformation. Revision ids and modification checks read the entity's revision history
 * through context.NHibernateSession.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    public class MultiReviewAttachmentRshipImport : EntityImportBase<MultiReviewAttachmentRship, ImportContext>
    {
        /// <summary>
        /// Only an Unresolved result from the delegate is passed back. Every other delegate state
        /// is reported as Resolved, because this type adds no required references of its own.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(MultiReviewAttachmentRship entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            RequiredReferencesState IDependsRelationshipResult = context.IDependsRelationshipImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context);
            if (IDependsRelationshipResult == RequiredReferencesState.Unresolved)
                return RequiredReferencesState.Unresolved;
            return RequiredReferencesState.Resolved;
        }

        public override void UpdateAttributes(MultiReviewAttachmentRship entity, Dictionary<string, string> attributes, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.UpdateAttributes(entity, attributes, context);
        }

        public override void ReadFileStreamReference(MultiReviewAttachmentRship entity, XmlReader reader, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        public override void UpdateFileStream(MultiReviewAttachmentRship entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        public override void UpdateReferences(MultiReviewAttachmentRship entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        /// <summary>
        /// The checks run in a fixed order. A Merged or Error result from the delegate is returned
        /// first. An element outside the configured entities namespace is then reported as
        /// NotMerged. An entities-namespace element without a type name raises an ImportException.
        /// Anything left is NotMerged, since this type defines no child elements of its own.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            ChildMergeState IDependsRelationshipResult = context.IDependsRelationshipImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if (IDependsRelationshipResult == ChildMergeState.Merged || IDependsRelationshipResult == ChildMergeState.Error)
                return IDependsRelationshipResult;
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
                return ChildMergeState.NotMerged;
            if (GetEntityTypeName(xmlReader) == null)
                throw new ImportException("Child entity must provide a type name.");
            return ChildMergeState.NotMerged;
        }

        public override void SetParent(MultiReviewAttachmentRship entity, Object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.SupportsUniqueIdentifiers(context);
        }

        public override void SetUuid(MultiReviewAttachmentRship entity, string uuid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetUuid(entity, uuid, context);
        }

        public override string GetUuid(MultiReviewAttachmentRship entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(MultiReviewAttachmentRship entity, string ouid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetOuid(entity, ouid, context);
        }

        public override string GetOuid(MultiReviewAttachmentRship entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(MultiReviewAttachmentRship entity, string cuid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(MultiReviewAttachmentRship entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(MultiReviewAttachmentRship entity, bool value, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Recognises exactly the child element names that the delegate recognises.
        /// </summary>
        public override bool IsXmiChildElement(String localName, ImportContext context)
        {
            if (context.IDependsRelationshipImportInstance.IsXmiChildElement(localName, context))
                return true;
            return false;
        }

        /// <summary>
        /// Looks up the revision stored at the merge replication point and reports a target-side
        /// change when that revision's EntityVersion is below the current Version. For example, a
        /// revision with version 3 against a current version of 5 gives true. If no revision exists
        /// at that point, the result is false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(MultiReviewAttachmentRship entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            MultiReviewAttachmentRshipRevision targetEntity = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (targetEntity != null && targetEntity.EntityVersion < entity.Version)
                return true;
            return false;
        }

        public override bool CheckEqualityOnAttributes(MultiReviewAttachmentRship entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Attribute equality is decided by the delegate alone, since this type adds no
            // attributes.
            if (!context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
                return false;
            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(MultiReviewAttachmentRship entity, Dictionary<string, string> references, ImportContext context)
        {
            // Any state other than Equal, whatever it is, goes straight back to the caller.
            ComparisionState IDependsRelationshipResult = context.IDependsRelationshipImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (IDependsRelationshipResult != ComparisionState.Equal)
                return IDependsRelationshipResult;
            return ComparisionState.Equal;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(MultiReviewAttachmentRship entity, XmlReader reader, ImportContext context)
        {
            // Follows the same pass-through rule as CheckEqualityOnReferences, applied to the
            // preliminary file-stream check.
            ComparisionState IDependsRelationshipResult = context.IDependsRelationshipImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (IDependsRelationshipResult != ComparisionState.Equal)
                return IDependsRelationshipResult;
            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(MultiReviewAttachmentRship entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
                return false;
            return true;
        }

        public override Dictionary<String, String> GetAttributes(Dictionary<String, String> xmlAttributes, ImportContext context)
        {
            // The delegate's pairs are copied into a new dictionary, so the caller gets a separate
            // instance from the one the delegate returned.
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            foreach (var xmlAttribute in context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context))
                attributes.Add(xmlAttribute.Key, xmlAttribute.Value);
            return attributes;
        }

        public override Dictionary<String, String> GetReferences(Dictionary<String, String> xmlReferences, ImportContext context)
        {
            // References are copied into a fresh dictionary in the same way as GetAttributes.
            Dictionary<string, string> references = new Dictionary<string, string>();
            foreach (var xmlReference in context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context))
                references.Add(xmlReference.Key, xmlReference.Value);
            return references;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            context.IDependsRelationshipImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // An out parameter must be assigned before the method returns. The delegate's call
            // then overwrites this null with its own result.
            value = null;
            if (context.IDependsRelationshipImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
                return true;
            return false;
        }

        public override long GetLastRevisionId(MultiReviewAttachmentRship entity, ImportContext context)
        {
            // Takes the revision point id from the last stored revision. If there is none, it
            // falls back to the base class result.
            MultiReviewAttachmentRshipRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
                return revision.MultiReviewAttachmentRshipRevisionPointId;
            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are collected only when the import mode is not Create and conflict
            // resolution is Simple. Any other combination leaves ImportInformation unchanged.
            if (context.Configuration.ImportMode != ImportMode.Create && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Simple)
            {
                // The typed null only selects the MultiReviewAttachmentRship overload of
                // GetDeletedEntities; no entity instance is passed. The lookup is limited to the
                // target project's uuid.
                foreach (var revision in MultiReviewAttachmentRshipRevisionExtension.GetDeletedEntities((MultiReviewAttachmentRship)null, context.NHibernateSession, context.TargetProjectUuid))
                {
                    // Each deleted entity is identified only by its id and revision point, with
                    // the three string identifiers left empty.
                    var identifier = new EntityRevisionImportIdentifier(typeof(MultiReviewAttachmentRship), revision.MultiReviewAttachmentRshipId, String.Empty, String.Empty, String.Empty,
                        revision.MultiReviewAttachmentRshipRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(identifier);
                }
            }
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // The iterator yields the delegate's reference names lazily, so the delegate is not
            // asked until the caller enumerates the result.
            foreach (string iDependsRelationshipReferenceName in context.IDependsRelationshipImportInstance.GetReferenceNames(context))
                yield return iDependsRelationshipReferenceName;
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // Attribute names are streamed from the delegate in the same lazy way.
            foreach (string iDependsRelationshipAttributeName in context.IDependsRelationshipImportInstance.GetAttributeNames(context))
                yield return iDependsRelationshipAttributeName;
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // Single-child collection names likewise come only from the delegate, enumerated on
            // demand.
            foreach (string iDependsRelationshipSingleChildCollectionName in context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context))
                yield return iDependsRelationshipSingleChildCollectionName;
        }

        public override void ResetRequiredReferences(MultiReviewAttachmentRship entity, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.ResetRequiredReferences(entity, context);
        }

        public override void EnsureAttributeExists(Dictionary<String, String> attributes, ImportContext context)
        {
            // Attribute defaults are left entirely to the base implementation, as this type adds
            // no attributes.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
