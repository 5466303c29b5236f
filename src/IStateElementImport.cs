/*
 * Imports IStateElement entities by handing almost every import step (attributes, references, file
 * streams, identifiers, parent and children) to the element importer held in
 * context.IElementImportInstance. Each step therefore gets the element-level behaviour. Only
 * revision handling runs its own code here: it compares the revision stored at a replication point
 * with the live version, looks up the last revision point, and records deleted revisions during
 * Initialize. MergeChildElement also requires a type name on child elements in the entities
 * namespace. Several overrides branch on the delegated result yet return exactly the value the
 * element importer produced.
 */
using log4net;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Class to manage business part of IStateElement entity import.
    /// </summary>
    public class IStateElementImport : EntityImportBase<IStateElement, ImportContext>
    {

        #region override functions

        /// <inheritdoc />
        public override RequiredReferencesState UpdateRequiredReferences(IStateElement entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references,
            System.Xml.XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // The element importer resolves all required references, since no
            // IStateElement-specific references are added here.
            var baseRequiredReferencesState = context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context);
            // Only Completed is passed through; any other state the element importer reports comes
            // back as InProgress.
            if((baseRequiredReferencesState == RequiredReferencesState.Completed))
            {
                return RequiredReferencesState.Completed;
            }

			return RequiredReferencesState.InProgress;
        }

        /// <inheritdoc />
        public override void UpdateAttributes(IStateElement entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Attribute values are applied by the element importer alone, so an attribute name it
            // does not handle has no effect at this level.
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
        }

        /// <inheritdoc />
        public override void ReadFileStreamReference(IStateElement entity, System.Xml.XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        /// <inheritdoc />
        public override void UpdateFileStream(IStateElement entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <inheritdoc />
        public override void UpdateReferences(IStateElement entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
			context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        /// <inheritdoc />
        public override ChildMergeState MergeChildElement(System.Xml.XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // The element importer gets the first chance to merge the child; its result decides
            // whether any further checks run.
            var baseResult = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);

			// ProcessingDone and Full are returned unchanged, so the namespace and type-name
			// checks below run only for the remaining states.
			if(baseResult == ChildMergeState.ProcessingDone || baseResult == ChildMergeState.Full)
			{
				return baseResult;
			}

            // Only children in the configured entities namespace are inspected further; a child
            // from any other namespace is reported as None.
            if (xmlReader.NamespaceURI == context.Configuration.EntitiesNamespace)
            {
                var entityType = GetEntityTypeName(xmlReader);
                // A child in the entities namespace must carry a type name; when GetEntityTypeName
                // returns null the whole merge fails with an ImportException instead of skipping
                // the child.
                if (entityType == null)
                {
                    throw new ImportException(string.Format("Child entity must provide a type name."));
                }

                {
                    // A typed child that the element importer did not take is reported as None,
                    // since IStateElement merges no child entities of its own.
                    return ChildMergeState.None;
                }
            }
            else
            {
                return ChildMergeState.None;
            }
        }

        /// <inheritdoc />
        public override void SetParent(IStateElement entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        /// <inheritdoc />
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // Unique identifier support, and the uuid, ouid and cuid getters and setters below,
            // all follow the element importer, so the identifiers are stored as element data.
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        /// <inheritdoc />
        public override void SetUuid(IStateElement entity, string uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        /// <inheritdoc />
        public override string GetUuid(IStateElement entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        /// <inheritdoc />
        public override void SetOuid(IStateElement entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        /// <inheritdoc />
        public override string GetOuid(IStateElement entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        /// <inheritdoc />
        public override void SetCuid(IStateElement entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        /// <inheritdoc />
        public override string GetCuid(IStateElement entity, ImportContext context)
        {
			return context.IElementImportInstance.GetCuid(entity, context);
        }

        /// <inheritdoc />
        public override void SetIsStub(IStateElement entity, bool value, ImportContext context)
        {
			context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <inheritdoc />
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // Returns true only when the element importer recognises the local name, because
            // IStateElement defines no child names of its own.
            if (context.IElementImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }
			return false;
        }

        /// <inheritdoc />
        public override bool CheckForModificationsOnTarget(IStateElement entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // mergeReplicationPoint is dereferenced, so it must not be null. The revision stored
            // at that point is compared with the current version. For example, a revision with
            // EntityVersion 3 against entity.Version 5 gives true, because the target changed
            // after the replication point. Equal versions, or no revision at that point, give
            // false.
            var iStateElementRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (iStateElementRevision != null && iStateElementRevision.EntityVersion < entity.Version)
            {
                return true;
            }
            return false;
        }

        /// <inheritdoc />
        public override bool CheckEqualityOnAttributes(IStateElement entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Equality is judged only on the attributes the element importer compares, and its
            // result is returned unchanged.
            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }

            return true;
        }

        /// <inheritdoc />
        public override ComparisionState CheckEqualityOnReferences(IStateElement entity, Dictionary<string, string> references, ImportContext context)
        {
            // Any state other than Equal is returned as the element importer reported it;
            // otherwise Equal.
            var baseComparisonState = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (baseComparisonState != ComparisionState.Equal)
            {
                return baseComparisonState;
            }

            return ComparisionState.Equal;
        }

        /// <inheritdoc />
        public override ComparisionState PerformPreliminaryFileStreamCheck(IStateElement entity, System.Xml.XmlReader reader, ImportContext context)
        {
            // The preliminary file-stream check follows the same rule: the element importer's
            // state is returned whether or not it is Equal.
            var baseComparisonState = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (baseComparisonState != ComparisionState.Equal)
            {
                return baseComparisonState;
            }

            return ComparisionState.Equal;
        }

        /// <inheritdoc />
        public override bool CheckEqualityOnFileStreams(IStateElement entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
        {
            if(!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context)){
                return false;
            }
            
            return true;
        }

        /// <inheritdoc />
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // The element importer's attributes are copied into a new dictionary, so the caller
            // can change the result without touching the returned source. Add throws if the same
            // key is yielded twice.
            Dictionary<string, string> result = new Dictionary<string, string>();

            foreach (var kvp in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                result.Add(kvp.Key, kvp.Value);
            }
            return result;
        }

        /// <inheritdoc />
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // References are copied the same way, with the same exception on a duplicate key.
            Dictionary<string, string> result = new Dictionary<string, string>();

            foreach (var kvp in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                result.Add(kvp.Key, kvp.Value);
            }

            return result;
        }

        /// <inheritdoc />
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        /// <inheritdoc />
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <inheritdoc />
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // The out parameter must be assigned before returning; the delegated call overwrites
            // this null with whatever value it produces.
            value = null;
            if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }

            return false;
        }

        /// <inheritdoc />
        public override long GetLastRevisionId(IStateElement entity, ImportContext context)
        {
            // Returns the revision point id of the entity's last revision. When the entity has no
            // revision, the base class decides the id.
            IStateElementRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.IStateElementRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }

        /// <inheritdoc />
        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are collected only for a non-rollback import that has no conflict
            // resolution mode.
            if (context.Configuration.ImportMode != ImportMode.Rollback && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.None)
            {
                // The extension method is called on a typed null, so the cast only selects the
                // IStateElement overload. The query itself is limited by the session and the
                // target project uuid.
                var deletedRevisions = EntityRevisions.IStateElementRevisionExtension.GetDeletedEntities((IStateElement)null, context.NHibernateSession, context.TargetProjectUuid);

                foreach (var iStateElementRevision in deletedRevisions)
                {
                    // Each deleted revision becomes an identifier holding the entity type, the
                    // entity id, three empty strings and the revision point where the deletion was
                    // recorded, and is added to the import information.
                    EntityRevisionImportIdentifier entityRevisionImportIdentifier = new EntityRevisionImportIdentifier(typeof(IStateElement), iStateElementRevision.IStateElementId, string.Empty, string.Empty, string.Empty, iStateElementRevision.IStateElementRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(entityRevisionImportIdentifier);
                }

            }
        }

        /// <inheritdoc />
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // This method is an iterator, so the element importer is called only when the caller
            // enumerates the names, and again on every new enumeration. The attribute and
            // single-child collection name methods below behave the same way.
            foreach (var result in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return result;
            }
        }

        /// <inheritdoc />
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            foreach (var result in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return result;
            }
        }

        /// <inheritdoc />
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (var result in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return result;
            }
        }

        /// <inheritdoc />
        public override void ResetRequiredReferences(IStateElement entity, ImportContext context)
        {
            // Resetting required references is left entirely to the element importer, matching how
            // UpdateRequiredReferences resolves them there.
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }

        /// <inheritdoc />
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Attribute existence checks use the base class logic, not the element importer.
            base.EnsureAttributeExists(attributes, context);
        }

        #endregion
    }
}
