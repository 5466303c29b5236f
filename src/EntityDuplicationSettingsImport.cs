/*
 * Imports EntityDuplicationSettings entities from XML and merges them with existing ones, covering
 * two string attributes (EntityTypeName, Configuration) and two references (ContextStereoType,
 * ProjectUser). GetAttributes and GetReferences normalise the raw XML dictionaries.
 * UpdateAttributes and UpdateReferences write values onto the entity, and
 * CheckEqualityOnAttributes and CheckEqualityOnReferences compare them to detect differences.
 * References are resolved through the stereotype and project-user importers held by the shared
 * ImportContext, and unresolved ones are recorded there as missing. The entity has no child
 * elements or file streams, so those hooks are empty or return neutral results.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using ComparisionState = Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState;
using ChildMergeState = Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ChildMergeState;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{

public partial class EntityDuplicationSettingsImport : EntityImportBase<Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings, ImportContext>
{        
        #region Creating, writing attributes and references
        // Modifying, entity should be already created in memory
        public override RequiredReferencesState UpdateRequiredReferences(Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // Returns Composite for every input; none of the arguments are inspected.
            return RequiredReferencesState.Composite;
        }

        // Modifying
        public override void UpdateAttributes(Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // An attribute named in attributesToIgnore is left untouched. An attribute missing
            // from the dictionary overwrites the entity value with an empty string instead of
            // keeping the old one; for example, with no "Configuration" key, an existing "abc"
            // becomes "".
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("EntityTypeName", attributesToIgnore))
            {
                if (attributes.ContainsKey("EntityTypeName"))
                {
                    entity.EntityTypeName = attributes["EntityTypeName"];
                }
                else
                {
                    entity.EntityTypeName = string.Empty;
                }
            }
            if (ExecuteAttributeMerge("Configuration", attributesToIgnore))
            {
                if (attributes.ContainsKey("Configuration"))
                {
                    entity.Configuration = attributes["Configuration"];
                }
                else
                {
                    entity.Configuration = string.Empty;
                }
            }
        }

        // Modifying
        public override void ReadFileStreamReference(Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, XmlReader reader, ImportContext context)
        {
        }

        // Modifying
        public override void UpdateFileStream(Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        // Modifying
        public override void UpdateReferences(Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            // Each reference has three cases: key present with a value resolves the new entity;
            // key present with null leaves the property unchanged; key absent clears the property
            // only when removeReferences is true.
            if (references.ContainsKey("ContextStereoType"))
            {
                string referenceValue = references["ContextStereoType"];
                if (referenceValue != null)
                {
                    // Looks up the target entity that was imported for the old id. When it is not
                    // found, the property stays as it was and the gap is recorded through
                    // AddMissingReferenceAttribute together with the property name.
                    var instance = context.IStereoTypeImportInstance.QueryNewEntityForOldId(referenceValue, context);
                    if (instance != null)
                    {
                        entity.ContextStereoType = instance;                        
                    }
                    else
                    {
                        context.AddMissingReferenceAttribute(referenceValue, entity, oldId, "ContextStereoType");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.ContextStereoType = null;
            }
            if (references.ContainsKey("ProjectUser"))
            {
                string referenceValue = references["ProjectUser"];
                if (referenceValue != null)
                {
                    var instance = context.ProjectUserImportInstance.QueryNewEntityForOldId(referenceValue, context);
                    if (instance != null)
                    {
                        entity.ProjectUser = instance;                        
                    }
                    else
                    {
                        context.AddMissingReferenceAttribute(referenceValue, entity, oldId, "ProjectUser");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.ProjectUser = null;
            }
        }

        // Watch out: we pass in XMLReader which is already one element ahead (MoveToNextElement has been called). Can be EndElement!
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Elements outside the configured entities namespace, including an EndElement from
            // another namespace, are reported as unknown rather than read.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.UnknownChildElement;
            }
            // A child in the entities namespace without a type name aborts the import. One with a
            // type name still returns UnknownChildElement, because this entity handles no child
            // collections.
            string entityTypeName = GetEntityTypeName(xmlReader);
            if (entityTypeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            return ChildMergeState.UnknownChildElement;
        }
        #endregion
        #region Setting values

        public override void SetParent(Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			// Project is set only when both the parent type and the property name match; any other
			// parent is ignored without error.
			if (parent is Objectif.Components.EntityComponent.Entities.Project && parentChildPropertyName == "EntityDuplicationSettings")
			{
				entity.Project = parent as Objectif.Components.EntityComponent.Entities.Project;
			}
		}

        #region Identifier getters and setters
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        public override void SetUuid(Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws FormatException on a malformed GUID string, so a bad id
            // stops this call.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        #endregion

        public override void SetIsStub(Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }
        #endregion
        #region Merging


        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }

        public override bool CheckForModificationsOnTarget(Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            EntityDuplicationSettingsRevision entityRevisionSource = Objectif.Components.EntityComponent.EntityRevisions.EntityDuplicationSettingsRevisionExtension.GetRevisionByRevisionPointId(entity, context.NHibernateSession, mergeReplicationPoint.Id);
            // Reports a target-side change when the revision stored at the replication point has
            // an older EntityVersion than the live entity. For example, revision version 3 against
            // entity version 5 returns true. No stored revision returns false.
            if (entityRevisionSource != null && entityRevisionSource.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;
        }

        public override bool CheckEqualityOnAttributes(Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Uses the same rules as UpdateAttributes: a missing attribute compares against an
            // empty string, so an entity with EntityTypeName "" equals XML that omits it. The
            // first mismatch returns false.
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("EntityTypeName", attributesToIgnore))
            {
                if (attributes.ContainsKey("EntityTypeName"))
                {
                    if (entity.EntityTypeName != attributes["EntityTypeName"])
                    {
                        return false;
                    }
                }
                else if (entity.EntityTypeName != string.Empty)
                    return false;
            }
            if (ExecuteAttributeMerge("Configuration", attributesToIgnore))
            {
                if (attributes.ContainsKey("Configuration"))
                {
                    if (entity.Configuration != attributes["Configuration"])
                    {
                        return false;
                    }
                }
                else if (entity.Configuration != string.Empty)
                    return false;
            }

            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, Dictionary<string, string> references, ImportContext context)
        {
            // Checks run ContextStereoType then ProjectUser, and the first difference returns. A
            // present key with an unset entity reference is NotEqual even if the value is null. A
            // present key with a null value and a set reference counts as equal for that
            // reference.
            if (references.ContainsKey("ContextStereoType"))
            {
                if (entity.ContextStereoType == null)
                {
                    return ComparisionState.NotEqual;
                }
                string referenceValue = references["ContextStereoType"];
                if (referenceValue != null)
                {
                    var instance = context.IStereoTypeImportInstance.QueryNewEntityForOldId(referenceValue, context);
                    if (instance == null)
                    {
                        // The referenced entity has not been imported yet, so the comparison
                        // cannot decide and reports that instead of NotEqual.
                        return ComparisionState.ReferenceNotImported;
                    }
                    // Identity is compared by Id, not by object reference.
                    if (entity.ContextStereoType.Id != instance.Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else
            {
                if (entity.ContextStereoType != null)
                {
                    return ComparisionState.NotEqual;
                }
            }
            if (references.ContainsKey("ProjectUser"))
            {
                if (entity.ProjectUser == null)
                {
                    return ComparisionState.NotEqual;
                }
                string referenceValue = references["ProjectUser"];
                if (referenceValue != null)
                {
                    var instance = context.ProjectUserImportInstance.QueryNewEntityForOldId(referenceValue, context);
                    if (instance == null)
                    {
                        return ComparisionState.ReferenceNotImported;
                    }
                    if (entity.ProjectUser.Id != instance.Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else
            {
                if (entity.ProjectUser != null)
                {
                    return ComparisionState.NotEqual;
                }
            }

            return ComparisionState.Equal;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, XmlReader reader, ImportContext context)
        {
            // There are no file streams on this entity, so the preliminary check always reports
            // Equal.
            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }
        #region Getting data from xml

		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // The result always holds both keys, with absent ones filled as empty strings,
            // matching the empty-string defaults used in update and comparison.
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            if (xmlAttributes.ContainsKey("EntityTypeName"))
            {
                attributes.Add("EntityTypeName", xmlAttributes["EntityTypeName"]);
            }
            else
            {
                attributes.Add("EntityTypeName", string.Empty);
            }
            if (xmlAttributes.ContainsKey("Configuration"))
            {
                attributes.Add("Configuration", xmlAttributes["Configuration"]);
            }
            else
            {
                attributes.Add("Configuration", string.Empty);
            }

            return attributes;
        }

        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // Only the two known reference names are copied and other keys are dropped. Unlike
            // attributes, absent references stay absent, which keeps the removeReferences and
            // equality branches for missing keys reachable.
            Dictionary<string, string> validReferences = new Dictionary<string, string>();
			if (xmlReferences.ContainsKey("ContextStereoType"))
			{
				validReferences.Add("ContextStereoType", xmlReferences["ContextStereoType"]);
			}
			if (xmlReferences.ContainsKey("ProjectUser"))
			{
				validReferences.Add("ProjectUser", xmlReferences["ProjectUser"]);
			}

            return validReferences;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        #endregion

        #endregion
        #region Import interface methods

        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            // Both attributes are plain strings passed through unchanged; any other name returns
            // false with value null.
            if (attributeName == "EntityTypeName")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "Configuration")
            {
                value = attributeValue;
                return true;
            }

            return false;
        }

        public override long GetLastRevisionId(Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, ImportContext context)
        {
            // Uses the revision point id of the entity's latest revision, falling back to the base
            // implementation when there is no revision.
            EntityDuplicationSettingsRevision entityRevisionSource = Objectif.Components.EntityComponent.EntityRevisions.EntityDuplicationSettingsRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
			if (entityRevisionSource != null)
			{
				return entityRevisionSource.EntityDuplicationSettingsRevisionPointId;
			}
			return base.GetLastRevisionId(entity, context);
		}

        public override void Initialize(ImportContextBase context)
        {
            // Runs only when not executing a merge and conflicts are set to DoNotOverwrite. Each
            // deleted revision found for the target project is registered with empty UUID, OUID
            // and CUID, keyed by entity id and revision point id.
            if ((context.Configuration.ImportMode != ImportMode.ExecuteMerge) &&
                (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.DoNotOverwrite))
            {
                IList<Objectif.Components.EntityComponent.EntityRevisions.EntityDuplicationSettingsRevision> entityRevisions = Objectif.Components.EntityComponent.EntityRevisions.EntityDuplicationSettingsRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (var entityRevision in entityRevisions)
                {
                    EntityRevisionImportIdentifier entityRevisionImportIdentifier = new EntityRevisionImportIdentifier(
                        typeof(Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings),
                         entityRevision.EntityDuplicationSettingsId, // id value
                string.Empty, // UUID
                string.Empty, // OUID
                string.Empty, // CUID
                entityRevision.EntityDuplicationSettingsRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(entityRevisionImportIdentifier);
                }
            }
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // Names and order match the reference keys read by GetReferences and UpdateReferences.
            yield return "ContextStereoType";
            yield return "ProjectUser";
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "EntityTypeName";
            yield return "Configuration";
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // Returns a new empty list because the entity has no single-child collections.
            return new List<string>();
        }

        public override void ResetRequiredReferences(Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, ImportContext context)
        {
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Only delegates; adds no attribute defaults of its own.
            base.EnsureAttributeExists(attributes, context);
        }
		#endregion
	}
}
