/*
 * Imports ExtensionCommand entities from XMI data, turning attribute and reference dictionaries
 * into property values and deciding whether an existing entity already matches incoming data.
 * GetAttributes and GetReferences first normalize the raw XML dictionaries, filling defaults for
 * missing attributes. UpdateAttributes and CheckEqualityOnAttributes then consume those
 * dictionaries with the same defaults. UpdateRequiredReferences resolves StereoType and Extension
 * through the other importers' old-id lookups and records unresolved targets in the ImportContext.
 * All shared state, including the NHibernate session, configuration and sibling importers, lives
 * in the ImportContext passed to every call; the class itself has no fields.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Stateless importer: every member reads or writes only the entity and context it is given, so
    /// one instance can serve every ExtensionCommand in an import.
    /// </summary>
    public class ExtensionCommandImport : EntityImportBase<ExtensionCommand, ImportContext>
    {
        /// <summary>
        /// Resolves StereoType first, then Extension, and returns at the first reference that is
        /// invalid or not yet imported. A key absent from references leaves its local variable
        /// null, so that property is cleared at the end. For example, {"StereoType": "s1"} with s1
        /// already imported sets StereoType and clears Extension.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(ExtensionCommand entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            {
                IStereoType stereoType = null;
                if (references.ContainsKey("StereoType"))
                {
                    var stereoTypeOldId = references["StereoType"];
                    // When the reference is rejected, the method returns Updated without reaching
                    // the assignments below, so the entity keeps whatever StereoType and Extension
                    // it already had.
                    if (!CheckReferenceIsValid(entity, entityId, oldId, stereoTypeOldId, parentEntity, references, context))
                    {
                        return RequiredReferencesState.Updated;
                    }
                    // Maps the id from the source file to the entity created for it in this
                    // import; null means that target has not been saved yet.
                    stereoType = context.IStereoTypeImportInstance.QueryNewEntityForOldId(stereoTypeOldId, context);
                    if (stereoType == null)
                    {
                        // Records in the context that this entity waits on the unsaved target,
                        // together with its parent, child property name, import mode and reader
                        // position. Returning MissingReferencedEntity leaves both properties
                        // untouched.
                        context.AddDependentUnsavedEntity(stereoTypeOldId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                        return RequiredReferencesState.MissingReferencedEntity;
                    }
                    // The target is resolved now, so any earlier dependency record for this pair
                    // is dropped from the context.
                    context.RemoveDependentUnsavedEntityIfExists(stereoTypeOldId, oldId, parentEntity, xmlReader);
                }
                Extension extension = null;
                if (references.ContainsKey("Extension"))
                {
                    var extensionOldId = references["Extension"];
                    if (!CheckReferenceIsValid(entity, entityId, oldId, extensionOldId, parentEntity, references, context))
                    {
                        return RequiredReferencesState.Updated;
                    }
                    extension = context.ExtensionImportInstance.QueryNewEntityForOldId(extensionOldId, context);
                    if (extension == null)
                    {
                        context.AddDependentUnsavedEntity(extensionOldId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                        return RequiredReferencesState.MissingReferencedEntity;
                    }
                    context.RemoveDependentUnsavedEntityIfExists(extensionOldId, oldId, parentEntity, xmlReader);
                }
                // Both properties are assigned only after both lookups succeed, so a failure on
                // Extension never leaves StereoType half-updated.
                entity.StereoType = stereoType;
                entity.Extension = extension;
                return RequiredReferencesState.Updated;
            }
        }

        /// <summary>
        /// Writes each attribute only when ExecuteAttributeMerge allows it against the ignore set
        /// for this entity. A missing key resets the property to its default: empty string for the
        /// names, false, null for Icon and Localizations, and 0 for Weight. These defaults must
        /// stay in step with GetAttributes and CheckEqualityOnAttributes.
        /// </summary>
        public override void UpdateAttributes(ExtensionCommand entity, Dictionary<string, string> attributes, ImportContext context)
        {
            var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("Name", attributesToIgnore))
            {
                if (attributes.ContainsKey("Name"))
                {
                    entity.Name = attributes["Name"];
                }
                else
                {
                    entity.Name = string.Empty;
                }
            }
            if (ExecuteAttributeMerge("IsTopLevelCommandInContextMenu", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsTopLevelCommandInContextMenu"))
                {
                    // XmlConvert.ToBoolean accepts only "true", "false", "1" or "0" (surrounding
                    // whitespace allowed) and throws FormatException for anything else, which
                    // aborts the update partway through.
                    entity.IsTopLevelCommandInContextMenu = XmlConvert.ToBoolean(attributes["IsTopLevelCommandInContextMenu"]);
                }
                else
                {
                    entity.IsTopLevelCommandInContextMenu = false;
                }
            }
            if (ExecuteAttributeMerge("ContextMenuGroupName", attributesToIgnore))
            {
                if (attributes.ContainsKey("ContextMenuGroupName"))
                {
                    entity.ContextMenuGroupName = attributes["ContextMenuGroupName"];
                }
                else
                {
                    entity.ContextMenuGroupName = string.Empty;
                }
            }
            if (ExecuteAttributeMerge("Icon", attributesToIgnore))
            {
                if (attributes.ContainsKey("Icon"))
                {
                    // The Icon attribute carries base64 text; malformed input throws
                    // FormatException, and an absent attribute clears the icon to null.
                    entity.Icon = Convert.FromBase64String(attributes["Icon"]);
                }
                else
                {
                    entity.Icon = null;
                }
            }
            if (ExecuteAttributeMerge("Localizations", attributesToIgnore))
            {
                if (attributes.ContainsKey("Localizations"))
                {
                    // Unlike Name, an absent Localizations attribute yields null rather than an
                    // empty string.
                    entity.Localizations = attributes["Localizations"];
                }
                else
                {
                    entity.Localizations = null;
                }
            }
            if (ExecuteAttributeMerge("Weight", attributesToIgnore))
            {
                if (attributes.ContainsKey("Weight"))
                {
                    // XmlConvert.ToInt64 throws on non-integer text and OverflowException on
                    // values outside the long range.
                    entity.Weight = XmlConvert.ToInt64(attributes["Weight"]);
                }
                else
                {
                    entity.Weight = 0;
                }
            }

        }

        /// <summary>
        /// This importer reads no file stream data. PerformPreliminaryFileStreamCheck and
        /// CheckEqualityOnFileStreams correspondingly always report a match.
        /// </summary>
        public override void ReadFileStreamReference(ExtensionCommand entity, XmlReader reader, ImportContext context)
        {
        }
        public override void UpdateFileStream(ExtensionCommand entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Left empty because both references of this entity are assigned in
        /// UpdateRequiredReferences.
        /// </summary>
        public override void UpdateReferences(ExtensionCommand entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }

        /// <summary>
        /// Merges no child entities. Elements outside the configured entities namespace are
        /// reported as processed and skipped. Elements inside it must name their entity type, or an
        /// ImportException stops the import; otherwise they are also reported as processed.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Processed;
            }
            if (GetEntityTypeName(xmlReader) == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }
            return ChildMergeState.Processed;
        }

        /// <summary>
        /// Only the "ExtensionCommands" collection with a Project parent sets the owner. Any other
        /// property name or parent type is ignored without error, leaving Project unchanged.
        /// </summary>
        public override void SetParent(ExtensionCommand entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            switch (parentChildPropertyName)
            {
                case "ExtensionCommands":
					if (parent is Project)
					{
					    entity.Project = (Project)parent;
					}
                    break;
            }
        }

        /// <summary>
        /// Returning true makes the three GUID identifiers below part of this entity's import
        /// handling.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        public override void SetUuid(ExtensionCommand entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws FormatException on malformed text. GetUuid writes the value
            // back with XmlConvert.ToString, so the pair round-trips; the Ouid and Cuid pairs
            // below follow the same pattern.
            entity.Uuid = XmlConvert.ToGuid(uuid);

        }

        public override string GetUuid(ExtensionCommand entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(ExtensionCommand entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);

        }

        public override string GetOuid(ExtensionCommand entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(ExtensionCommand entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);

        }

        public override string GetCuid(ExtensionCommand entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(ExtensionCommand entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        /// <summary>
        /// The switch holds only a default branch, so no local name is treated as an XMI child
        /// element.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            switch (localName)
            {
                default:
                    return false;
            }
        }

        /// <summary>
        /// Looks up the revision recorded at the merge replication point and reports a change when
        /// the entity's current version is newer. For example, a revision with EntityVersion 3 and
        /// an entity at Version 5 returns true. When there is no revision at that point, the result
        /// is false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(ExtensionCommand entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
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

        /// <summary>
        /// Mirrors UpdateAttributes check for check, with the same ignore set and the same defaults
        /// for absent keys, and returns false at the first difference. A true result therefore
        /// means UpdateAttributes would write values the entity already holds.
        /// </summary>
        public override bool CheckEqualityOnAttributes(ExtensionCommand entity, Dictionary<string, string> attributes, ImportContext context)
        {
            var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("Name", attributesToIgnore))
            {
                if (attributes.ContainsKey("Name"))
                {
                    if (entity.Name != attributes["Name"])
                    {

                        return false;
                    }

                }
                else
                {
                    if (entity.Name != string.Empty)
                    {

                        return false;
                    }

                }
            }
            if (ExecuteAttributeMerge("IsTopLevelCommandInContextMenu", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsTopLevelCommandInContextMenu"))
                {
                    // Parses the same way as UpdateAttributes, so invalid boolean text throws here
                    // as well instead of counting as a mismatch.
                    if (entity.IsTopLevelCommandInContextMenu != XmlConvert.ToBoolean(attributes["IsTopLevelCommandInContextMenu"]))
                    {

                        return false;
                    }

                }
                else
                {
                    if (entity.IsTopLevelCommandInContextMenu != false)
                    {

                        return false;
                    }

                }
            }
            if (ExecuteAttributeMerge("ContextMenuGroupName", attributesToIgnore))
            {
                if (attributes.ContainsKey("ContextMenuGroupName"))
                {
                    if (entity.ContextMenuGroupName != attributes["ContextMenuGroupName"])
                    {

                        return false;
                    }

                }
                else
                {
                    if (entity.ContextMenuGroupName != string.Empty)
                    {

                        return false;
                    }

                }
            }
            if (ExecuteAttributeMerge("Icon", attributesToIgnore))
            {
                if (attributes.ContainsKey("Icon"))
                {
                    // Decodes the base64 text and compares byte by byte; differing lengths fail
                    // before SequenceEqual runs. A stored null icon never equals a present
                    // attribute, even one that decodes to zero bytes.
                    var entityValue = Convert.FromBase64String(attributes["Icon"]);
                    if (entity.Icon != null)
                    {
                        if (entity.Icon.Count() != entityValue.Count() || !entity.Icon.SequenceEqual(entityValue))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.Icon != null)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("Localizations", attributesToIgnore))
            {
                if (attributes.ContainsKey("Localizations"))
                {
                    if (entity.Localizations != attributes["Localizations"])
                    {

                        return false;
                    }

                }
                else
                {
                    // An absent Localizations attribute matches only a stored null; a stored empty
                    // string counts as different.
                    if (entity.Localizations != null)
                    {

                        return false;
                    }

                }
            }
            if (ExecuteAttributeMerge("Weight", attributesToIgnore))
            {
                if (attributes.ContainsKey("Weight"))
                {
                    if (entity.Weight != XmlConvert.ToInt64(attributes["Weight"]))
                    {

                        return false;
                    }

                }
                else
                {
                    if (entity.Weight != 0)
                    {

                        return false;
                    }

                }
            }
            return true;
        }

        /// <summary>
        /// Reports NoMatch when a reference is present on one side only or points at a different
        /// entity. Reports Undecided when the referenced old id has no imported entity yet, because
        /// the comparison cannot be made. An Undecided or NoMatch on StereoType returns before
        /// Extension is examined. A present key with a null value only requires the property to be
        /// non-null.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(ExtensionCommand entity, Dictionary<string, string> references, ImportContext context)
        {
            if (references.ContainsKey("StereoType"))
            {
                if (entity.StereoType == null)
                {
                    return ComparisionState.NoMatch;
                }
                var stereoTypeValue = references["StereoType"];
                if (stereoTypeValue != null)
                {
                    var otherStereoType = context.IStereoTypeImportInstance.QueryNewEntityForOldId(stereoTypeValue, context);
                    if (otherStereoType == null)
                    {
                        return ComparisionState.Undecided;
                    }
                    // Compares the Id of the entity created in this import with the Id currently
                    // referenced; object identity is not used.
                    if (entity.StereoType.Id != otherStereoType.Id)
                    {
                        return ComparisionState.NoMatch;
                    }


                }
            }
            else
            {
                if (entity.StereoType != null)
                {
                    return ComparisionState.NoMatch;
                }
            }
            if (references.ContainsKey("Extension"))
            {
                if (entity.Extension == null)
                {
                    return ComparisionState.NoMatch;
                }
                var extensionValue = references["Extension"];
                if (extensionValue != null)
                {
                    var otherExtension = context.ExtensionImportInstance.QueryNewEntityForOldId(extensionValue, context);
                    if (otherExtension == null)
                    {
                        return ComparisionState.Undecided;
                    }
                    if (entity.Extension.Id != otherExtension.Id)
                    {
                        return ComparisionState.NoMatch;
                    }


                }
            }
            else
            {
                if (entity.Extension != null)
                {
                    return ComparisionState.NoMatch;
                }
            }
            return ComparisionState.Match;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(ExtensionCommand entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Match;
        }

        public override bool CheckEqualityOnFileStreams(ExtensionCommand entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Builds a normalized dictionary that keeps only the six known attributes and drops every
        /// other key. Name, IsTopLevelCommandInContextMenu, ContextMenuGroupName and Weight get
        /// defaults when missing: "", "false", "" and "0". Icon and Localizations stay absent,
        /// which later maps them to null.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            if (xmlAttributes.ContainsKey("Name"))
            {
                attributes.Add("Name", xmlAttributes["Name"]);

            }
            else
            {
                attributes.Add("Name", string.Empty);
            }
            if (xmlAttributes.ContainsKey("IsTopLevelCommandInContextMenu"))
            {
                attributes.Add("IsTopLevelCommandInContextMenu", xmlAttributes["IsTopLevelCommandInContextMenu"]);

            }
            else
            {
                attributes.Add("IsTopLevelCommandInContextMenu", XmlConvert.ToString(false));
            }
            if (xmlAttributes.ContainsKey("ContextMenuGroupName"))
            {
                attributes.Add("ContextMenuGroupName", xmlAttributes["ContextMenuGroupName"]);

            }
            else
            {
                attributes.Add("ContextMenuGroupName", string.Empty);
            }
            if (xmlAttributes.ContainsKey("Icon"))
            {
                attributes.Add("Icon", xmlAttributes["Icon"]);

            }
            if (xmlAttributes.ContainsKey("Localizations"))
            {
                attributes.Add("Localizations", xmlAttributes["Localizations"]);

            }
            if (xmlAttributes.ContainsKey("Weight"))
            {
                attributes.Add("Weight", xmlAttributes["Weight"]);

            }
            else
            {
                attributes.Add("Weight", XmlConvert.ToString(0));
            }

            return attributes;
        }

        /// <summary>
        /// Copies only the two known reference keys. A missing key stays missing, which
        /// UpdateRequiredReferences and CheckEqualityOnReferences treat as a null reference.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();
            if (xmlReferences.ContainsKey("StereoType"))
            {
                references.Add("StereoType", xmlReferences["StereoType"]);
            }
            if (xmlReferences.ContainsKey("Extension"))
            {
                references.Add("Extension", xmlReferences["Extension"]);
            }
            return references;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        /// <summary>
        /// Converts a single attribute string to its typed value using the same parsers as
        /// UpdateAttributes. An unknown name returns false with value set to null. Parse failures
        /// throw instead of returning false.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            switch (attributeName)
            {
                case "Name":
                    value = attributeValue;
                    return true;
                case "IsTopLevelCommandInContextMenu":
                    value = XmlConvert.ToBoolean(attributeValue);
                    return true;
                case "ContextMenuGroupName":
                    value = attributeValue;
                    return true;
                case "Icon":
                    value = Convert.FromBase64String(attributeValue);
                    return true;
                case "Localizations":
                    value = attributeValue;
                    return true;
                case "Weight":
                    value = XmlConvert.ToInt64(attributeValue);
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Returns the revision point id of the entity's latest revision, or the base result when
        /// the entity has no revision.
        /// </summary>
        public override long GetLastRevisionId(ExtensionCommand entity, ImportContext context)
        {
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.ExtensionCommandRevisionPointId;
            }
            else
            {
                return base.GetLastRevisionId(entity, context);
            }
        }

        /// <summary>
        /// Runs only for non-Copy imports with automatic conflict resolution. It loads the
        /// ExtensionCommands deleted in the target project and registers each one as a deleted
        /// entity, keyed by type, entity id and revision point id, with empty strings for the
        /// identifier's other three string arguments.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {
            if (context.Configuration.ImportMode != ImportMode.Copy && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Automatic)
            {
                var deletedEntities = ExtensionCommandRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (var deletedEntity in deletedEntities)
                {
                    EntityRevisionImportIdentifier deletedEntityIdentifier = new EntityRevisionImportIdentifier(typeof(ExtensionCommand), deletedEntity.ExtensionCommandId, string.Empty, string.Empty, string.Empty, deletedEntity.ExtensionCommandRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(deletedEntityIdentifier);
                }
            }
        }
        /// <summary>
        /// Lists the references in the same order UpdateRequiredReferences resolves them.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            yield return "StereoType";
            yield return "Extension";
        }
        /// <summary>
        /// Lists the same six attributes that GetAttributes, UpdateAttributes and TryGetValue
        /// handle.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "Name";
            yield return "IsTopLevelCommandInContextMenu";
            yield return "ContextMenuGroupName";
            yield return "Icon";
            yield return "Localizations";
            yield return "Weight";
        }

        /// <summary>
        /// A new empty list is returned on each call, so a caller that modifies it does not affect
        /// later calls.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }
        /// <summary>
        /// Counterpart of UpdateRequiredReferences: clears both required references together.
        /// </summary>
        public override void ResetRequiredReferences(ExtensionCommand entity, ImportContext context)
        {
            entity.StereoType = null;
            entity.Extension = null;
        }
        /// <summary>
        /// Adds nothing of its own and only delegates to the base implementation.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
