/*
 * Imports AvailableHierarchicalQueryForStereotype entities from XML by filling them with four
 * scalar attributes and two references, and compares incoming data with entities already in the
 * target. GetAttributes and GetReferences first reduce the raw XML dictionaries to the known keys
 * and add defaults where needed. UpdateRequiredReferences then maps each referenced old id to an
 * entity created in this import, and it defers the entity when a target is not there yet.
 * UpdateAttributes writes the values, and the CheckEquality methods use the same keys and defaults
 * to detect changes. Initialize registers deleted entities before import when the import is
 * revision-based.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// The entity has no child collections or file streams handled here, so the overrides for
    /// children and streams are empty or return neutral results.
    /// </summary>
    public class AvailableHierarchicalQueryForStereotypeImport : EntityImportBase<AvailableHierarchicalQueryForStereotype, ImportContext>
    {
        /// <summary>
        /// Resolves HierarchicalQuery and then StereoType, and assigns them only after both lookups
        /// succeed, so a deferred entity keeps its previous references. ReferenceMissing tells the
        /// caller that the entity cannot be completed yet.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(AvailableHierarchicalQueryForStereotype entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            #region Reference: HierarchicalQuery
            // Stays null when the key is absent, so an entity without this reference in the file
            // has the property cleared at the assignment below.
            HierarchicalQuery hierarchicalQuery = null;
            if (references.ContainsKey("HierarchicalQuery") == true)
            {
                var hierarchicalQueryOldId = references["HierarchicalQuery"];
                // When the check fails the method returns Ok at once, without looking at
                // StereoType and without assigning either reference.
                if (CheckReferenceIsValid(entity, entityId, oldId, hierarchicalQueryOldId, parentEntity, references, context) == false)
                {
                    return RequiredReferencesState.Ok;
                }
                // Translates the id from the file into the entity that the HierarchicalQuery
                // importer created or matched in the target.
                hierarchicalQuery = context.HierarchicalQueryImportInstance.QueryNewEntityForOldId(hierarchicalQueryOldId, context);
                if (hierarchicalQuery == null)
                {
                    // Records that oldId depends on the unresolved hierarchicalQueryOldId, passing
                    // the parent data and reader, and stops before StereoType is examined.
                    context.AddDependentUnsavedEntity(hierarchicalQueryOldId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.ReferenceMissing;
                }
                else context.RemoveDependentUnsavedEntityIfExists(hierarchicalQueryOldId, oldId, parentEntity, xmlReader);
            }
            #endregion
            #region Reference: StereoType
            IStereoType stereoType = null;
            if (references.ContainsKey("StereoType") == true)
            {
                var stereoTypeOldId = references["StereoType"];
                if (CheckReferenceIsValid(entity, entityId, oldId, stereoTypeOldId, parentEntity, references, context) == false)
                {
                    return RequiredReferencesState.Ok;
                }
                // Same lookup pattern as for HierarchicalQuery, through the StereoType importer
                // instance in the context.
                stereoType = context.IStereoTypeImportInstance.QueryNewEntityForOldId(stereoTypeOldId, context);
                if (stereoType == null)
                {
                    context.AddDependentUnsavedEntity(stereoTypeOldId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.ReferenceMissing;
                }
                else context.RemoveDependentUnsavedEntityIfExists(stereoTypeOldId, oldId, parentEntity, xmlReader);
            }
            #endregion
            // Both properties are written together here, and ResetRequiredReferences undoes
            // exactly these two assignments.
            entity.HierarchicalQuery = hierarchicalQuery;
            entity.StereoType = stereoType;
            return RequiredReferencesState.Ok;
        }

        /// <summary>
        /// Each attribute is written only when ExecuteAttributeMerge allows it under the ignore
        /// list. An allowed attribute that is missing is reset: group name to an empty string,
        /// weight to 0, and localizations and icon to null. CheckEqualityOnAttributes compares
        /// against these same defaults.
        /// </summary>
        public override void UpdateAttributes(AvailableHierarchicalQueryForStereotype entity, Dictionary<string, string> attributes, ImportContext context)
        {
			IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("CommandContextMenuGroupName", attributesToIgnore) == true)
            {
                if (attributes.ContainsKey("CommandContextMenuGroupName") == true)
                {
                    entity.CommandContextMenuGroupName = attributes["CommandContextMenuGroupName"];
                }
                else entity.CommandContextMenuGroupName = string.Empty;
            }


            if (ExecuteAttributeMerge("CommandContextMenuWeight", attributesToIgnore) == true)
            {
                if (attributes.ContainsKey("CommandContextMenuWeight") == true)
                {
                    // XmlConvert.ToInt64 throws on text that is not an integer or not in Int64
                    // range, for example "12.5", so a malformed weight aborts this update.
                    entity.CommandContextMenuWeight = XmlConvert.ToInt64(attributes["CommandContextMenuWeight"]);
                }
                else entity.CommandContextMenuWeight = 0;
            }


            if (ExecuteAttributeMerge("CommandLocalizations", attributesToIgnore) == true)
            {
                if (attributes.ContainsKey("CommandLocalizations") == true)
                {
                    entity.CommandLocalizations = attributes["CommandLocalizations"];
                }
                else entity.CommandLocalizations = null;
            }


            if (ExecuteAttributeMerge("CommandIcon", attributesToIgnore) == true)
            {
                if (attributes.ContainsKey("CommandIcon") == true)
                {
                    // The icon is carried as base64 text, and an invalid base64 string throws a
                    // FormatException here.
                    entity.CommandIcon = Convert.FromBase64String(attributes["CommandIcon"]);
                }
                else entity.CommandIcon = null;
            }
        }

        /// <summary>
        /// No file stream reference is read for this entity type.
        /// </summary>
        public override void ReadFileStreamReference(AvailableHierarchicalQueryForStereotype entity, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateFileStream(AvailableHierarchicalQueryForStereotype entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateReferences(AvailableHierarchicalQueryForStereotype entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }

        /// <summary>
        /// Children outside the configured entities namespace are skipped. Children inside it must
        /// carry a type name or an ImportException is thrown. The switch has no cases, so every
        /// such child then returns NotWantedButMoveOn.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace) return ChildMergeState.NotWantedButMoveOn;
            string entityTypeName = GetEntityTypeName(xmlReader);
            if (entityTypeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }
            string elementName = xmlReader.LocalName;
            switch (elementName)
            {
                default:
                    return ChildMergeState.NotWantedButMoveOn;
            }
        }

        /// <summary>
        /// The parent is set only for a ContextElementConfiguration through its
        /// AvailableHierarchicalQueriesForStereotypes property, and any other parent or property
        /// name is ignored.
        /// </summary>
        public override void SetParent(AvailableHierarchicalQueryForStereotype entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            if (parent is ContextElementConfiguration && parentChildPropertyName == "AvailableHierarchicalQueriesForStereotypes")
            {
                ContextElementConfiguration contextElementConfiguration = (ContextElementConfiguration)parent;
                entity.ContextElementConfiguration = contextElementConfiguration;
            }
        }

        /// <summary>
        /// Returning true makes the importer use the Uuid, Ouid and Cuid accessors below.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        public override void SetUuid(AvailableHierarchicalQueryForStereotype entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws a FormatException when the text is not a GUID, and the Ouid
            // and Cuid setters behave the same way.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(AvailableHierarchicalQueryForStereotype entity, ImportContext context)
        {
            // XmlConvert formats the GUID so that SetUuid can parse it back unchanged.
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(AvailableHierarchicalQueryForStereotype entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(AvailableHierarchicalQueryForStereotype entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(AvailableHierarchicalQueryForStereotype entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(AvailableHierarchicalQueryForStereotype entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(AvailableHierarchicalQueryForStereotype entity, bool value, ImportContext context)
        {
            // Stores the stub flag that the caller passes on the entity.
            entity.Stub = value;
        }

        /// <summary>
        /// No element name is treated as an XMI child of this entity.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }

        /// <summary>
        /// Reports a target-side change since the merge replication point. For example, a revision
        /// there with EntityVersion 3 and a current Version of 5 returns true. When no revision
        /// exists at that point, it returns false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(AvailableHierarchicalQueryForStereotype entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            AvailableHierarchicalQueryForStereotypeRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            {
                if (revision != null)
                {
                    if (revision.EntityVersion < entity.Version)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Mirrors UpdateAttributes and returns false at the first difference, using the same merge
        /// filter and defaults. For the icon, a present attribute is unequal to a null entity icon
        /// even when it decodes to an empty array, as with the value "".
        /// </summary>
        public override bool CheckEqualityOnAttributes(AvailableHierarchicalQueryForStereotype entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("CommandContextMenuGroupName", attributesToIgnore) == true)
            {
                if (attributes.ContainsKey("CommandContextMenuGroupName") == true)
                {
                    if (entity.CommandContextMenuGroupName != attributes["CommandContextMenuGroupName"]) return false;
                }
                else if (entity.CommandContextMenuGroupName != string.Empty) return false;
            }

            if (ExecuteAttributeMerge("CommandContextMenuWeight", attributesToIgnore) == true)
            {
                if (attributes.ContainsKey("CommandContextMenuWeight") == true)
                {
                    // Parsing can throw here for the same reasons as in UpdateAttributes.
                    if (entity.CommandContextMenuWeight != XmlConvert.ToInt64(attributes["CommandContextMenuWeight"])) return false;
                }
                else if (entity.CommandContextMenuWeight != 0) return false;
            }

            if (ExecuteAttributeMerge("CommandLocalizations", attributesToIgnore) == true)
            {
                if (attributes.ContainsKey("CommandLocalizations") == true)
                {
                    if (entity.CommandLocalizations != attributes["CommandLocalizations"]) return false;
                }
                else if (entity.CommandLocalizations != null) return false;
            }

            if (ExecuteAttributeMerge("CommandIcon", attributesToIgnore) == true)
            {
                if (attributes.ContainsKey("CommandIcon") == true)
                {
                    // Compares the decoded bytes element by element, because array references
                    // would never be equal.
                    if (entity.CommandIcon == null || entity.CommandIcon.SequenceEqual(Convert.FromBase64String(attributes["CommandIcon"])) == false) return false;
                }
                else if (entity.CommandIcon != null) return false;
            }

            return true;
        }

        /// <summary>
        /// Returns NotEqual when the presence of a reference differs or the resolved ids differ. It
        /// returns Undefined when the referenced entity has no new entity yet, so equality cannot
        /// be decided. It returns Equal only after both references pass.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(AvailableHierarchicalQueryForStereotype entity, Dictionary<string, string> references, ImportContext context)
        {
            if (references.ContainsKey("HierarchicalQuery") == true)
            {
                if (entity.HierarchicalQuery == null) return ComparisionState.NotEqual;
                string hierarchicalQueryId = references["HierarchicalQuery"];
                // A null id in the dictionary skips the id comparison, so presence on the entity
                // alone counts as a match.
                if (hierarchicalQueryId != null)
                {
                    HierarchicalQuery hierarchicalQuery = context.HierarchicalQueryImportInstance.QueryNewEntityForOldId(hierarchicalQueryId, context);
                    // Undefined is returned before StereoType is checked, so a later difference in
                    // that reference is not reported.
                    if (hierarchicalQuery == null) return ComparisionState.Undefined;
                    if (entity.HierarchicalQuery.Id != hierarchicalQuery.Id) return ComparisionState.NotEqual;
                }
            }
            else if (entity.HierarchicalQuery != null) return ComparisionState.NotEqual;
            if (references.ContainsKey("StereoType") == true)
            {
                if (entity.StereoType == null) return ComparisionState.NotEqual;
                string stereoTypeId = references["StereoType"];
                if (stereoTypeId != null)
                {
                    IStereoType stereoType = context.IStereoTypeImportInstance.QueryNewEntityForOldId(stereoTypeId, context);
                    if (stereoType == null) return ComparisionState.Undefined;
                    if (entity.StereoType.Id != stereoType.Id) return ComparisionState.NotEqual;
                }
            }
            else if (entity.StereoType != null) return ComparisionState.NotEqual;
            return ComparisionState.Equal;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(AvailableHierarchicalQueryForStereotype entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(AvailableHierarchicalQueryForStereotype entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Only the four known attributes are kept. Group name and weight get defaults ("" and "0")
        /// when absent, while localizations and icon are left out, which UpdateAttributes later
        /// turns into null.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();

            if (xmlAttributes.ContainsKey("CommandContextMenuGroupName") == true)
            {
                result.Add("CommandContextMenuGroupName", xmlAttributes["CommandContextMenuGroupName"]);
            }
            else result.Add("CommandContextMenuGroupName", string.Empty);


            if (xmlAttributes.ContainsKey("CommandContextMenuWeight") == true)
            {
                result.Add("CommandContextMenuWeight", xmlAttributes["CommandContextMenuWeight"]);
            }
            else result.Add("CommandContextMenuWeight", XmlConvert.ToString(0));


            if (xmlAttributes.ContainsKey("CommandLocalizations") == true)
            {
                result.Add("CommandLocalizations", xmlAttributes["CommandLocalizations"]);
            }


            if (xmlAttributes.ContainsKey("CommandIcon") == true)
            {
                result.Add("CommandIcon", xmlAttributes["CommandIcon"]);
            }


            return result;
        }

        /// <summary>
        /// Copies only the two known reference keys, and any other key in the XML dictionary is
        /// dropped.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            if (xmlReferences.ContainsKey("HierarchicalQuery") == true)
            {
                result.Add("HierarchicalQuery", xmlReferences["HierarchicalQuery"]);
            }
            if (xmlReferences.ContainsKey("StereoType") == true)
            {
                result.Add("StereoType", xmlReferences["StereoType"]);
            }
            return result;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        /// <summary>
        /// Converts one raw attribute string into its typed value with the same conversions
        /// UpdateAttributes uses. An unknown name returns false with value null, and a bad number
        /// or base64 text throws instead of returning false.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            switch (attributeName)
            {
                case "CommandContextMenuGroupName":
                    value = attributeValue;
                    return true;
                case "CommandContextMenuWeight":
                    value = XmlConvert.ToInt64(attributeValue);
                    return true;
                case "CommandLocalizations":
                    value = attributeValue;
                    return true;
                case "CommandIcon":
                    value = Convert.FromBase64String(attributeValue);
                    return true;
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// Uses the revision point id of the entity's newest revision and falls back to the base
        /// implementation when the entity has no revision.
        /// </summary>
        public override long GetLastRevisionId(AvailableHierarchicalQueryForStereotype entity, ImportContext context)
        {
            AvailableHierarchicalQueryForStereotypeRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null) { return revision.AvailableHierarchicalQueryForStereotypeRevisionPointId; }
            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            /*
             * For algorithm reason, we can only consider deleted entities when 
             * the import is an update import and the conflict resolution mode is set to RevisionBased.
             * In other cases, we have to assume that no deleted entities exist in the database 
             */
            if (context.Configuration.ImportMode == ImportMode.Update && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.RevisionBased)
            {
                // Called through the extension class with a null receiver, which fetches revisions
                // of deleted entities for the target project.
                IList<AvailableHierarchicalQueryForStereotypeRevision> revisions = AvailableHierarchicalQueryForStereotypeRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (AvailableHierarchicalQueryForStereotypeRevision revision in revisions)
                {
                    // Each deleted entity is identified by its entity id and revision point id,
                    // and the three string fields are left empty.
                    EntityRevisionImportIdentifier entityIdentifier = new EntityRevisionImportIdentifier(typeof(AvailableHierarchicalQueryForStereotype), revision.AvailableHierarchicalQueryForStereotypeId, string.Empty, string.Empty, string.Empty, revision.AvailableHierarchicalQueryForStereotypeRevisionPointId);
                    // These identifiers are registered with ImportInformation during Initialize,
                    // before any elements are imported.
                    context.ImportInformation.AddDeletedEntity(entityIdentifier);
                }
            }
        }

        /// <summary>
        /// Yields the two reference names in the same order in which UpdateRequiredReferences
        /// resolves them.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            yield return "HierarchicalQuery";
            yield return "StereoType";
        }

        /// <summary>
        /// Yields the same four names that GetAttributes, UpdateAttributes and TryGetValue handle.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "CommandContextMenuGroupName";
            yield return "CommandContextMenuWeight";
            yield return "CommandLocalizations";
            yield return "CommandIcon";
        }

        /// <summary>
        /// A new empty list is returned on each call, because this entity has no single-child
        /// collections.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>() ;
        }

        /// <summary>
        /// Clears both required references, which reverses the assignment made at the end of
        /// UpdateRequiredReferences.
        /// </summary>
        public override void ResetRequiredReferences(AvailableHierarchicalQueryForStereotype entity, ImportContext context)
        {
            entity.HierarchicalQuery = null;
            entity.StereoType = null;
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Adds no attribute checks of its own and only delegates to the base class.
            base.EnsureAttributeExists(attributes, context);
        }

        public override string GetDevianceEntityIdentifier(AvailableHierarchicalQueryForStereotype entity, ImportContext context)
        {
            // The deviance identifier comes from an extension method on the entity.
            return entity.GetAvailableHierarchicalQueryForStereotypeDevianceId();
        }
    }
}
