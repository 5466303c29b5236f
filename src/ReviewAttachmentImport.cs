/*
 * Imports ReviewAttachment entities from an XMI-style XML stream. Almost every step is handed to
 * context.IDependsRelationshipImportInstance with the same arguments, and its result is returned
 * unchanged. Only a few steps have their own logic: the modification check and the last-revision
 * lookup read ReviewAttachmentRevision records through context.NHibernateSession. Child merging
 * also checks the type name of elements in the entities namespace. Initialize records the target
 * project's deleted attachments in context.ImportInformation. The ImportContext passed to each
 * call is the only state these methods share.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.Collections.Generic;
    using System.Xml;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    public class ReviewAttachmentImport : EntityImportBase<ReviewAttachment, ImportContext>
    {
        #region Methods
        public override RequiredReferencesState UpdateRequiredReferences(ReviewAttachment entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // The delegate's result is narrowed to two outcomes: only RequiredReferencesNotUpdated
            // is passed on, and any other state the delegate returns is reported as
            // RequiredReferencesUpdated.
            if (context.IDependsRelationshipImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.RequiredReferencesNotUpdated)
            {
                return RequiredReferencesState.RequiredReferencesNotUpdated;
            }

            return RequiredReferencesState.RequiredReferencesUpdated;
        }

        public override void UpdateAttributes(ReviewAttachment entity, Dictionary<string, string> attributes, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.UpdateAttributes(entity, attributes, context);
        }

        public override void ReadFileStreamReference(ReviewAttachment entity, XmlReader reader, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        public override void UpdateFileStream(ReviewAttachment entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        public override void UpdateReferences(ReviewAttachment entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // The delegate gets the first chance to consume the child element. Finished or
            // FinishedWithError ends the merge here, so the namespace check below only sees
            // elements the delegate left unfinished.
            ChildMergeState state = context.IDependsRelationshipImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if (state == ChildMergeState.FinishedWithError || state == ChildMergeState.Finished)
            {
                return state;
            }

            // Only elements in the configured entities namespace must carry a type name; one
            // without it stops the import with an ImportException. A named element is not merged
            // here and still falls through to Unfinished.
            if (xmlReader.NamespaceURI == context.Configuration.EntitiesNamespace)
            {
                string entityTypeName = this.GetEntityTypeName(xmlReader);
                if (entityTypeName == null)
                {
                    throw new ImportException("Child entity must provide a type name.");
                }

            }

            // Unfinished is returned for every element the delegate did not finish, whether or not
            // it was in the entities namespace.
            return ChildMergeState.Unfinished;
        }

        public override void SetParent(ReviewAttachment entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.SupportsUniqueIdentifiers(context);
        }

        public override void SetUuid(ReviewAttachment entity, string uuid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetUuid(entity, uuid, context);
        }

        public override string GetUuid(ReviewAttachment entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(ReviewAttachment entity, string ouid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetOuid(entity, ouid, context);
        }

        public override string GetOuid(ReviewAttachment entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(ReviewAttachment entity, string cuid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(ReviewAttachment entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(ReviewAttachment entity, bool value, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetIsStub(entity, value, context);
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // No child element names of its own are recognised, so the answer is true exactly when
            // the delegate recognises the local name.
            if (context.IDependsRelationshipImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }

            return false;
        }

        public override bool CheckForModificationsOnTarget(ReviewAttachment entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Looks up the revision recorded at the merge replication point. The target counts as
            // modified when the entity's current Version is past that revision's EntityVersion.
            // For example, EntityVersion 3 against Version 5 gives true, and equal versions give
            // false. When no revision exists for that point, the result is false.
            ReviewAttachmentRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (revision != null && revision.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;
        }

        public override bool CheckEqualityOnAttributes(ReviewAttachment entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Attribute equality is decided entirely by the delegate; there are no
            // attachment-specific attributes to compare.
            if (!context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }

            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(ReviewAttachment entity, Dictionary<string, string> references, ImportContext context)
        {
            // A non-Completed state is passed through and Completed is returned otherwise, so the
            // result always equals the delegate's state.
            ComparisionState state = context.IDependsRelationshipImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (state != ComparisionState.Completed)
            {
                return state;
            }

            return ComparisionState.Completed;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(ReviewAttachment entity, XmlReader reader, ImportContext context)
        {
            // As with the reference check, the delegate's state is returned as is; Completed is
            // the only value produced by the final return.
            ComparisionState state = context.IDependsRelationshipImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (state != ComparisionState.Completed)
            {
                return state;
            }

            return ComparisionState.Completed;
        }

        public override bool CheckEqualityOnFileStreams(ReviewAttachment entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            // File stream equality rests entirely on the delegate's comparison for the given
            // column.
            if (!context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            {
                return false;
            }

            return true;
        }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // The delegate's pairs are copied into a fresh dictionary, so the caller owns an
            // instance separate from whatever the delegate returned. A key repeated in the
            // delegate's sequence would make Add throw ArgumentException.
            Dictionary<string, string> attributes = new Dictionary<string, string>();

            foreach (KeyValuePair<string, string> s in context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context))
            {
                attributes.Add(s.Key, s.Value);
            }

            return attributes;
        }

        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // Built the same way as GetAttributes: a new dictionary is filled from the delegate's
            // reference pairs, with the same ArgumentException on a repeated key.
            Dictionary<string, string> references = new Dictionary<string, string>();

            foreach (KeyValuePair<string, string> s in context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context))
            {
                references.Add(s.Key, s.Value);
            }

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
            // The out parameter must be assigned on every path. The delegate's own out argument
            // overwrites this null, and the returned flag mirrors the delegate's.
            value = null;

            if (context.IDependsRelationshipImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }

            return false;
        }

        public override long GetLastRevisionId(ReviewAttachment entity, ImportContext context)
        {
            // The last stored revision supplies its ReviewAttachmentRevisionPointId as the
            // revision id. When the entity has no revision, the base class decides the value.
            ReviewAttachmentRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.ReviewAttachmentRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // Deleted attachments are collected only for non-Delta imports that run with conflict
            // resolution disabled. Any other combination leaves ImportInformation untouched here.
            if (context.Configuration.ImportMode != ImportMode.Delta &&
                context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Disabled)
            {
                // Fetches the revisions of attachments deleted in the target project and registers
                // each one as a deleted entity. Each is keyed by its attachment id and revision
                // point id, with the three string arguments passed empty.
                IList<ReviewAttachmentRevision> deletedEntities = ReviewAttachmentRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (ReviewAttachmentRevision deletedEntity in deletedEntities)
                {
                    EntityRevisionImportIdentifier identifier = new EntityRevisionImportIdentifier(typeof(ReviewAttachment), deletedEntity.ReviewAttachmentId, string.Empty, string.Empty, string.Empty, deletedEntity.ReviewAttachmentRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(identifier);
                }
            }
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // Because this method is an iterator, the delegate's GetReferenceNames runs only when
            // the caller starts enumerating, and names are yielded one at a time in the delegate's
            // order.
            foreach (string name in context.IDependsRelationshipImportInstance.GetReferenceNames(context))
            {
                yield return name;
            }
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // Lazily re-yields the delegate's attribute names; nothing is added or filtered.
            foreach (string name in context.IDependsRelationshipImportInstance.GetAttributeNames(context))
            {
                yield return name;
            }
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // Lazily re-yields the delegate's single-child collection names, so the attachment
            // declares none of its own.
            foreach (string name in context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return name;
            }
        }

        public override void ResetRequiredReferences(ReviewAttachment entity, ImportContext context)
        {
            // Resetting required references is left wholly to the delegate.
            context.IDependsRelationshipImportInstance.ResetRequiredReferences(entity, context);
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Only the base check runs; the delegate is not consulted here, unlike in nearly every
            // other method.
            base.EnsureAttributeExists(attributes, context);
        }

        #endregion Methods
    }
}
