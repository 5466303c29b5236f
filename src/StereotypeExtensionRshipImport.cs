/*
 * Imports StereotypeExtensionRship entities from XML into the target model through the overrides
 * that the EntityImportBase pipeline calls. The entity has no attributes or file streams. Its only
 * imported reference is "StereoType": GetReferences filters it out of the XML,
 * UpdateRequiredReferences resolves it to the stereotype already created in this import, and
 * CheckEqualityOnReferences compares it against an existing entity. If the stereotype has not been
 * imported yet, the entity is queued as a dependent and reported as not complete so it can be
 * resumed later. Revision queries on the NHibernate session drive modification detection,
 * last-revision lookup and the registration of deleted entities during Initialize.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System.Collections.Generic;
    using System.Xml;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    public class StereotypeExtensionRshipImport : EntityImportBase<StereotypeExtensionRship, ImportContext>
    {
        /// <summary>
        /// Maps the old stereotype id from the XML to the entity created for it in this import.
        /// When the "StereoType" key is absent, StereoType is set to null and Success is returned.
        /// When CheckReferenceIsValid rejects the id, Success is returned and StereoType is left as
        /// it was.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(StereotypeExtensionRship entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            IStereoType stereoType = null;
            if (references.ContainsKey("StereoType"))
            {
                string stereoTypeId = references["StereoType"];

                if (!CheckReferenceIsValid(entity, entityId, oldId, stereoTypeId, parentEntity, references, context))
                    return RequiredReferencesState.Success;

                // A null result means the stereotype has not been imported yet, so the entity
                // cannot be completed now.
                stereoType = context.IStereoTypeImportInstance.QueryNewEntityForOldId(stereoTypeId, context);
                if (stereoType == null)
                {
                    // Records this entity, together with its parent, property name, mode and
                    // reader, as waiting on the stereotype id. Returning NotComplete leaves
                    // StereoType unassigned until the import resumes it.
                    context.AddDependentUnsavedEntity(stereoTypeId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.NotComplete;
                }
                else
                {
                    // The reference now resolves, so any earlier pending entry for this stereotype
                    // and entity pair is cleared.
                    context.RemoveDependentUnsavedEntityIfExists(stereoTypeId, oldId, parentEntity, xmlReader);
                }
            }
            // Reached with the resolved stereotype, or with null when the reference is absent. A
            // missing reference therefore clears any stereotype the entity already had.
            entity.StereoType = stereoType;

            return RequiredReferencesState.Success;
        }

        public override void UpdateAttributes(StereotypeExtensionRship entity, Dictionary<string, string> attributes, ImportContext context)
        {
        }

        public override void ReadFileStreamReference(StereotypeExtensionRship entity, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateFileStream(StereotypeExtensionRship entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateReferences(StereotypeExtensionRship entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }

        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Child elements outside the configured entities namespace are skipped without error.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
                return ChildMergeState.Success;

            // Inside the entities namespace, a child without a type name aborts the import. Any
            // child that has one is accepted without being merged.
            if (GetEntityTypeName(xmlReader) == null)
                throw new ImportException("Child entity must provide a type name.");

            return ChildMergeState.Success;
        }

        public override void SetParent(StereotypeExtensionRship entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // The parent is assigned only when both the parent type and the property name match.
            // Any other combination leaves Extension unchanged.
            if (parent is Extension && parentChildPropertyName == "StereoTypeExtensionRships")
            {
                entity.Extension = (Extension)parent;
            }
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        public override void SetUuid(StereotypeExtensionRship entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws a FormatException when the string is not a valid GUID. The
            // same applies to the Ouid and Cuid setters below.
            entity.Uuid = System.Xml.XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(StereotypeExtensionRship entity, ImportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(StereotypeExtensionRship entity, string ouid, ImportContext context)
        {
            entity.Ouid = System.Xml.XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(StereotypeExtensionRship entity, ImportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(StereotypeExtensionRship entity, string cuid, ImportContext context)
        {
            entity.Cuid = System.Xml.XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(StereotypeExtensionRship entity, ImportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(StereotypeExtensionRship entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }

        public override bool CheckForModificationsOnTarget(StereotypeExtensionRship entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Looks up the revision this entity had at the merge replication point.
            var lastRevision = EntityRevisions.StereotypeExtensionRshipRevisionExtension.GetRevisionByRevisionPointId(entity, context.NHibernateSession, mergeReplicationPoint.Id);

            // A recorded version lower than the current Version means the target changed after
            // that point. If no revision exists at the point, the method returns false.
            if (lastRevision != null && lastRevision.EntityVersion < entity.Version)
                return true;

            return false;
        }

        public override bool CheckEqualityOnAttributes(StereotypeExtensionRship entity, Dictionary<string, string> attributes, ImportContext context)
        {
            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(StereotypeExtensionRship entity, Dictionary<string, string> references, ImportContext context)
        {
            // Example outcomes: the key is present and the entity has no stereotype, giving
            // NotEqual; the old id is not imported yet, giving Unknown; the ids differ, giving
            // NotEqual; the key is absent but the entity has a stereotype, giving NotEqual. A null
            // value under the key skips the id comparison and ends as Equal.
            if (references.ContainsKey("StereoType"))
            {
                if (entity.StereoType == null)
                    return ComparisionState.NotEqual;

                var oldId = references["StereoType"];
                if (oldId != null)
                {
                    var newEntity = context.IStereoTypeImportInstance.QueryNewEntityForOldId(oldId, context);
                    if (newEntity == null)
                        return ComparisionState.Unknown;

                    if (entity.StereoType.Id != newEntity.Id)
                        return ComparisionState.NotEqual;
                }
            }
            else if (entity.StereoType != null)
            {
                return ComparisionState.NotEqual;
            }

            return ComparisionState.Equal;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(StereotypeExtensionRship entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(StereotypeExtensionRship entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // The entity has no attributes, so every XML attribute is discarded.
            return new Dictionary<string, string>();
        }

        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var references = new Dictionary<string, string>();

            // Only the "StereoType" key is copied. Every other XML reference is dropped.
            if (xmlReferences.ContainsKey("StereoType"))
                references.Add("StereoType", xmlReferences["StereoType"]);

            return references;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // There are no attributes to convert, so the method always reports failure with a null
            // value.
            value = null;
            return false;
        }

        public override long GetLastRevisionId(StereotypeExtensionRship entity, ImportContext context)
        {
            // Uses the latest revision's revision point id if there is one. Otherwise it falls
            // back to the base implementation.
            var revision = EntityRevisions.StereotypeExtensionRshipRevisionExtension.GetLastRevision(entity, context.NHibernateSession);

            if (revision != null)
                return revision.StereotypeExtensionRshipRevisionPointId;

            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are pre-registered only when the mode is not ModmanModify and
            // deletions are to be kept.
            if (context.Configuration.ImportMode != ImportMode.ModmanModify && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.KeepDeletions)
            {
                var deletedEntities = EntityRevisions.StereotypeExtensionRshipRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);

                foreach (var deletedEntity in deletedEntities)
                {
                    // Each deleted entity is identified by its id and revision point, with empty
                    // strings for the other three identifier arguments.
                    var deletedIdentifier = new EntityRevisionImportIdentifier(typeof(StereotypeExtensionRship), deletedEntity.StereotypeExtensionRshipId, string.Empty, string.Empty, string.Empty, deletedEntity.StereotypeExtensionRshipRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(deletedIdentifier);
                }
            }
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // This name must match the "StereoType" key used by GetReferences,
            // UpdateRequiredReferences and CheckEqualityOnReferences.
            yield return "StereoType";
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            return new List<string>();
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        public override void ResetRequiredReferences(StereotypeExtensionRship entity, ImportContext context)
        {
            // Undoes the only required reference that UpdateRequiredReferences sets.
            entity.StereoType = null;
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
