/*
 * Maps one imported XMI element onto a ViewGroupProjectGroup entity whose only imported data is a
 * single ProjectGroup reference, plus the Uuid, Ouid and Cuid identifiers and the stub flag.
 * Because the entity has no attributes, file streams or child collections, most overrides are
 * empty or return constant values. GetReferences keeps only the "ProjectGroup" key from the raw
 * XML references. UpdateRequiredReferences and CheckEqualityOnReferences then resolve that old id
 * through the project group importer held by the context, and report Delayed while the project
 * group is not yet available. Revision lookups through the NHibernate session back the
 * modification check against a replication point, and Initialize records deleted entities when the
 * import is not a scan.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

    /// <summary>
    /// Class to import entity element from an XmiReader.
    /// </summary>
    public class ViewGroupProjectGroupImport : EntityImportBase<Entities.ViewGroupProjectGroup, ImportContext>
    {
        /// <inheritdoc />
        public override RequiredReferencesState UpdateRequiredReferences(
            Entities.ViewGroupProjectGroup entity,
            object entityId,
            string oldId,
            EntityIdentifier parentEntity,
            string parentChildPropertyName,
            Dictionary<string, string> references,
            XmlReader xmlReader,
            ElementImportMode elementImportMode,
            ImportContext context)
        {
            // Starting from null means that when the references have no "ProjectGroup" key, the
            // assignment at the end clears any project group the entity already had.
            Entities.ProjectGroup projectGroup = null;
            if (references.ContainsKey("ProjectGroup"))
            {
                var referenceId = references["ProjectGroup"];
                // When the reference check fails, the method returns Updated before reaching the
                // assignment, so entity.ProjectGroup keeps whatever value it already held.
                if (!this.CheckReferenceIsValid(entity, entityId, oldId, referenceId, parentEntity, references, context))
                {
                    return RequiredReferencesState.Updated;
                }
                // Translates the id from the source file into the entity created for it in this
                // import; a null result means that project group has not been imported yet.
                projectGroup = context.ProjectGroupImportInstance.QueryNewEntityForOldId(referenceId, context);
                if (projectGroup == null)
                {
                    // Registers this element as waiting on referenceId, passing the parent, the
                    // property name, the import mode and the reader along with both ids; Delayed
                    // tells the caller that the entity's required reference is not set yet.
                    context.AddDependentUnsavedEntity(referenceId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.Delayed;
                }
                else
                {
                    // The reference now resolves, so any waiting registration for this referenceId
                    // and oldId pair is dropped before the link is assigned.
                    context.RemoveDependentUnsavedEntityIfExists(referenceId, oldId, parentEntity, xmlReader);
                }
            }
            entity.ProjectGroup = projectGroup;
            return RequiredReferencesState.Updated;
        }

        /// <inheritdoc />
        public override void UpdateAttributes(
            Entities.ViewGroupProjectGroup entity,
            Dictionary<string, string> attributes,
            ImportContext context)
        {
        }

        /// <inheritdoc />
        public override void ReadFileStreamReference(
            Entities.ViewGroupProjectGroup entity,
            XmlReader reader,
            ImportContext context)
        {
        }

        /// <inheritdoc />
        public override void UpdateFileStream(
            Entities.ViewGroupProjectGroup entity,
            string fileStreamColumnName,
            XmlReader reader,
            ImportContext context)
        {
        }

        /// <inheritdoc />
        public override void UpdateReferences(
            Entities.ViewGroupProjectGroup entity,
            string oldId,
            Dictionary<string, string> references,
            bool removeReferences,
            ImportContext context)
        {
        }

        /// <inheritdoc />
        public override ChildMergeState MergeChildElement(
            XmlReader xmlReader,
            EntityIdentifier entityIdentifier,
            string xmiId,
            string uuid,
            string ouid,
            string cuid,
            ImportContext context,
            ElementImportMode parentImportMode)
        {
            // Child elements outside the configured entities namespace are reported as merged
            // without being inspected.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Merged;
            }
            else
            {
                // A child in the entities namespace must carry a type name or the import fails
                // with ImportException; a named child is still reported Merged without further
                // processing, since this entity has no child collections.
                string entityName = this.GetEntityTypeName(xmlReader);
                if (entityName == null)
                {
                    throw new ImportException("Child entity must provide a type name.");
                }

                return ChildMergeState.Merged;
            }
        }

        /// <inheritdoc />
        public override void SetParent(
            Entities.ViewGroupProjectGroup entity,
            object parent,
            string parentChildPropertyName,
            ImportContext context)
        {
            // Only a ViewGroup parent linking through its "ViewGroupProjectGroups" collection sets
            // the back-reference; any other parent type or property name leaves entity.ViewGroup
            // unchanged.
            if (parent is Entities.ViewGroup && parentChildPropertyName == "ViewGroupProjectGroups")
            {
                entity.ViewGroup = (Entities.ViewGroup)parent;
            }
        }

        /// <inheritdoc />
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        /// <inheritdoc />
        public override void SetUuid(Entities.ViewGroupProjectGroup entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws FormatException for a string that is not a GUID, so a
            // malformed identifier stops the import here; the same holds for the Ouid and Cuid
            // setters.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        /// <inheritdoc />
        public override string GetUuid(Entities.ViewGroupProjectGroup entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <inheritdoc />
        public override void SetOuid(Entities.ViewGroupProjectGroup entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        /// <inheritdoc />
        public override string GetOuid(Entities.ViewGroupProjectGroup entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <inheritdoc />
        public override void SetCuid(Entities.ViewGroupProjectGroup entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        /// <inheritdoc />
        public override string GetCuid(Entities.ViewGroupProjectGroup entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <inheritdoc />
        public override void SetIsStub(Entities.ViewGroupProjectGroup entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        /// <inheritdoc />
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // The switch holds only a default case, so no local name is recognised as an XMI child
            // element and every call returns false.
            switch (localName)
            {
                default:
                    return false;
            }
        }

        /// <inheritdoc />
        public override bool CheckForModificationsOnTarget(
            Entities.ViewGroupProjectGroup entity,
            ImportContext context,
            ReplicationPointInformation mergeReplicationPoint)
        {
            // Finds the revision recorded at the merge replication point. The target counts as
            // modified only when the entity's current Version is greater than the version stored
            // there: a stored version of 3 with a current version of 5 gives true. When no
            // revision exists at that point, the result is false.
            var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (revision != null)
            {
                if (revision.EntityVersion < entity.Version)
                {
                    return true;
                }
            }

            return false;
        }

        /// <inheritdoc />
        public override bool CheckEqualityOnAttributes(
            Entities.ViewGroupProjectGroup entity,
            Dictionary<string, string> attributes,
            ImportContext context)
        {
            // With no attributes to compare, the attribute comparison reports the entity as equal.
            return true;
        }

        /// <inheritdoc />
        public override ComparisionState CheckEqualityOnReferences(Entities.ViewGroupProjectGroup entity, Dictionary<string, string> references, ImportContext context)
        {
            // When the key is present but the entity has no project group, the two sides cannot
            // match, so the result is Different.
            if (references.ContainsKey("ProjectGroup"))
            {
                if (entity.ProjectGroup == null)
                {
                    return ComparisionState.Different;
                }

                var oldRef = references["ProjectGroup"];
                // A null value stored under the key skips the lookup and falls through to
                // Unchanged.
                if (oldRef != null)
                {
                    var projectGroup = context.ProjectGroupImportInstance.QueryNewEntityForOldId(oldRef, context);
                    if (projectGroup == null)
                    {
                        // The referenced project group has not been imported yet, so the
                        // comparison cannot be decided and is reported as Delayed.
                        return ComparisionState.Delayed;
                    }
                    else if (entity.ProjectGroup.Id != projectGroup.Id)
                    {
                        // The entities are compared by their Id after the old id has been mapped
                        // to the new entity.
                        return ComparisionState.Different;
                    }
                }
            }
            else if (entity.ProjectGroup != null)
            {
                // The file has no reference, but the entity still points to a project group, so
                // the two differ.
                return ComparisionState.Different;
            }
            return ComparisionState.Unchanged;
        }

        /// <inheritdoc />
        public override ComparisionState PerformPreliminaryFileStreamCheck(
            Entities.ViewGroupProjectGroup entity,
            XmlReader reader,
            ImportContext context)
        {
            return ComparisionState.Unchanged;
        }

        /// <inheritdoc />
        public override bool CheckEqualityOnFileStreams(
            Entities.ViewGroupProjectGroup entity,
            string fileStreamColumnName,
            XmlReader reader,
            ImportContext context)
        {
            return true;
        }

        /// <inheritdoc />
        public override Dictionary<string, string> GetAttributes(
            Dictionary<string, string> xmlAttributes,
            ImportContext context)
        {
            // The incoming XML attributes are ignored and a new empty dictionary is returned,
            // because this entity defines no attributes.
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            return attributes;
        }

        /// <inheritdoc />
        public override Dictionary<string, string> GetReferences(
            Dictionary<string, string> xmlReferences,
            ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();
            // Only "ProjectGroup" is copied and any other XML reference is dropped; without that
            // key the result is empty, which UpdateRequiredReferences treats as clearing the link.
            if (xmlReferences.ContainsKey("ProjectGroup"))
            {
                references.Add("ProjectGroup", xmlReferences["ProjectGroup"]);
            }
            return references;
        }

        /// <inheritdoc />
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        /// <inheritdoc />
        public override void RemoveChildren(
            EntityIdentifier entityIdentifier,
            ImportContext context,
            ReplicationPointInformation replicationPoint)
        {
        }

        /// <inheritdoc />
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // No attribute value can be converted for this entity, so value is set to null and the
            // method returns false.
            value = null;
            return false;
        }

        /// <inheritdoc />
        public override long GetLastRevisionId(Entities.ViewGroupProjectGroup entity, ImportContext context)
        {
            // Returns the revision point id of the latest revision and falls back to the base
            // implementation when the entity has none.
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.ViewGroupProjectGroupRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        /// <inheritdoc />
        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are gathered only outside Scan mode, and only when the conflict
            // resolution mode is None.
            if (context.Configuration.ImportMode != ImportMode.Scan)
            {
                if (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.None)
                {
                    var deletedEntities = ViewGroupProjectGroupRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                    foreach (var deletedEntity in deletedEntities)
                    {
                        // Each deleted revision becomes an identifier of the entity type, its id
                        // and the revision point of the deletion; the three unique-id slots are
                        // left as empty strings.
                        var entityIdentifier = new EntityRevisionImportIdentifier(typeof(Entities.ViewGroupProjectGroup), deletedEntity.ViewGroupProjectGroupId, string.Empty, string.Empty, string.Empty, deletedEntity.ViewGroupProjectGroupRevisionPointId);
                        context.ImportInformation.AddDeletedEntity(entityIdentifier);
                    }
                }
            }
        }

        /// <inheritdoc />
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // This single name matches the one reference that GetReferences keeps.
            yield return "ProjectGroup";
        }

        /// <inheritdoc />
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <inheritdoc />
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <inheritdoc />
        public override void ResetRequiredReferences(Entities.ViewGroupProjectGroup entity, ImportContext context)
        {
            // Clears the only required reference, the same one that UpdateRequiredReferences sets.
            entity.ProjectGroup = null;
        }

        /// <inheritdoc />
        public override void EnsureAttributeExists(
            Dictionary<string, string> attributes,
            ImportContext context)
        {
            // Adds nothing to the base behaviour, because this entity has no attributes of its
            // own.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
