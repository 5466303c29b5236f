/*
 * Imports ConfigurableAiAssistantCommand entities from XML, moving each element's attribute and
 * reference values through string dictionaries into entity properties. GetAttributes and
 * GetReferences normalise the raw XML values: missing Name, IsTopLevelCommandInContextMenu,
 * ContextMenuGroupName and Weight get defaults. The CheckEquality methods compare those values
 * with an existing entity, and UpdateAttributes and UpdateRequiredReferences write them, using the
 * same defaults and the same ignore list. References are resolved by asking the shared
 * ImportContext's ConfigurableAiAssistant and IStereoType importers for the entity created from an
 * old id. Unique ids, revision checks and registration of deleted entities are also handled here,
 * while every child and file-stream hook is empty.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Resources;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using NHibernate.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ConfigurableAiAssistantCommandImport : EntityImportBase<ConfigurableAiAssistantCommand, ImportContext>
    {
        /// <summary>
        /// Resolves ConfigurableAiAssistant first and then StereoType, and assigns neither until
        /// both are settled. An unresolved old id returns ReferenceUnreachable before either
        /// property is touched, so a partly imported entity never holds one new reference and one
        /// stale one.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(ConfigurableAiAssistantCommand entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName,
            Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            ConfigurableAiAssistant configurableaiassistant = null;
            IStereoType stereotype = null;

            if (references.ContainsKey("ConfigurableAiAssistant"))
            {
                string configurableaiassistantValue = references["ConfigurableAiAssistant"];
                // When CheckReferenceIsValid rejects the value, the method returns
                // AllReferencesSet at once and leaves both reference properties as they were.
                if (!CheckReferenceIsValid(entity, entityId, oldId, configurableaiassistantValue, parentEntity, references, context))
                {
                    return RequiredReferencesState.AllReferencesSet;
                }

                // The lookup maps the old id from the file to the entity created for it in this
                // import; null means that entity is not available yet.
                configurableaiassistant = context.ConfigurableAiAssistantImportInstance.QueryNewEntityForOldId(configurableaiassistantValue, context);

                if (configurableaiassistant == null)
                {
                    // Records the dependency of this entity's old id on the referenced old id,
                    // together with parent, property name, import mode and reader, then reports
                    // the reference as unreachable.
                    context.AddDependentUnsavedEntity(configurableaiassistantValue, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.ReferenceUnreachable;
                }

                // After a successful lookup, any dependency recorded for this pair on an earlier
                // attempt is dropped.
                context.RemoveDependentUnsavedEntityIfExists(configurableaiassistantValue, oldId, parentEntity, xmlReader);
            }

            if (references.ContainsKey("StereoType"))
            {
                string stereotypeValue = references["StereoType"];
                if (!CheckReferenceIsValid(entity, entityId, oldId, stereotypeValue, parentEntity, references, context))
                {
                    return RequiredReferencesState.AllReferencesSet;
                }

                // Same resolve-or-defer steps as for ConfigurableAiAssistant, using the stereotype
                // importer held in the context.
                stereotype = context.IStereoTypeImportInstance.QueryNewEntityForOldId(stereotypeValue, context);

                if (stereotype == null)
                {
                    context.AddDependentUnsavedEntity(stereotypeValue, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.ReferenceUnreachable;
                }

                context.RemoveDependentUnsavedEntityIfExists(stereotypeValue, oldId, parentEntity, xmlReader);
            }

            // A key missing from references leaves its local at null, so the matching property is
            // cleared rather than kept.
            entity.ConfigurableAiAssistant = configurableaiassistant;
            entity.StereoType = stereotype;

            return RequiredReferencesState.AllReferencesSet;
        }

        /// <summary>
        /// Each attribute is written only when ExecuteAttributeMerge allows it for the ignore list
        /// from GetAttributesToIgnoreByUpdate. A missing key resets the property to its default:
        /// empty string, false, null or 0. CheckEqualityOnAttributes uses the same defaults, so
        /// after this runs with the same dictionary and ignore list it reports equality.
        /// </summary>
        public override void UpdateAttributes(ConfigurableAiAssistantCommand entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> attributesToIgnoreInMerge = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("Name", attributesToIgnoreInMerge))
            {
                if (attributes.ContainsKey("Name"))
                    entity.Name = attributes["Name"];
                else
                    entity.Name = string.Empty;
            }

            if (ExecuteAttributeMerge("IsTopLevelCommandInContextMenu", attributesToIgnoreInMerge))
            {
                if (attributes.ContainsKey("IsTopLevelCommandInContextMenu"))
                    entity.IsTopLevelCommandInContextMenu = XmlConvert.ToBoolean(attributes["IsTopLevelCommandInContextMenu"]);
                else
                    entity.IsTopLevelCommandInContextMenu = false;
            }

            if (ExecuteAttributeMerge("ContextMenuGroupName", attributesToIgnoreInMerge))
            {
                if (attributes.ContainsKey("ContextMenuGroupName"))
                    entity.ContextMenuGroupName = attributes["ContextMenuGroupName"];
                else
                    entity.ContextMenuGroupName = string.Empty;
            }

            if (ExecuteAttributeMerge("Icon", attributesToIgnoreInMerge))
            {
                // The icon travels as Base64 text and is decoded to bytes here; malformed Base64
                // throws FormatException.
                if (attributes.ContainsKey("Icon"))
                    entity.Icon = Convert.FromBase64String(attributes["Icon"]);
                else
                    entity.Icon = null;
            }

            if (ExecuteAttributeMerge("Localizations", attributesToIgnoreInMerge))
            {
                // Unlike Name, a missing Localizations value becomes null, not an empty string,
                // because GetAttributes supplies no default for it.
                if (attributes.ContainsKey("Localizations"))
                    entity.Localizations = attributes["Localizations"];
                else
                    entity.Localizations = null;
            }

            if (ExecuteAttributeMerge("Weight", attributesToIgnoreInMerge))
            {
                // XmlConvert.ToInt64 parses culture-independent integer text, for example "42"
                // gives 42L; text outside the long range throws OverflowException.
                if (attributes.ContainsKey("Weight"))
                    entity.Weight = XmlConvert.ToInt64(attributes["Weight"]);
                else
                    entity.Weight = 0L;
            }

        }

        /// <summary>
        /// This entity has no file-stream columns, so neither file-stream hook reads anything from
        /// the reader.
        /// </summary>
        public override void ReadFileStreamReference(ConfigurableAiAssistantCommand entity, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateFileStream(ConfigurableAiAssistantCommand entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Nothing is done here; references are set in UpdateRequiredReferences.
        /// </summary>
        public override void UpdateReferences(ConfigurableAiAssistantCommand entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }

        /// <summary>
        /// Elements outside the configured entities namespace are reported as unsupported. Elements
        /// inside it must carry an entity type name or ImportException is thrown. Because the
        /// switch has no named cases, an element that passes both checks still returns
        /// TypeNotSupported.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.TypeNotSupported;
            }

            var entityName = GetEntityTypeName(xmlReader);
            if (entityName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            switch (xmlReader.LocalName)
            {
                default:
                    {
                        return ChildMergeState.TypeNotSupported;
                    }
            }
        }

        public override void SetParent(ConfigurableAiAssistantCommand entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // The project is linked only when the parent is a Project and the collection property
            // is "ConfigurableAiAssistantCommands"; any other parent or property name is ignored
            // without error.
            if (parent is Project && parentChildPropertyName == "ConfigurableAiAssistantCommands")
                entity.Project = (Project)parent;
        }

        /// <summary>
        /// Unique identifiers are supported; the Uuid, Ouid and Cuid accessors below convert
        /// between Guid and XML text.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        public override void SetUuid(ConfigurableAiAssistantCommand entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws FormatException for text that is not a GUID.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(ConfigurableAiAssistantCommand entity, ImportContext context)
        {
            // XmlConvert.ToString(Guid) writes the lowercase hyphenated form, for example
            // "0f8fad5b-d9cb-469f-a165-70867728950e".
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(ConfigurableAiAssistantCommand entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(ConfigurableAiAssistantCommand entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(ConfigurableAiAssistantCommand entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(ConfigurableAiAssistantCommand entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(ConfigurableAiAssistantCommand entity, bool value, ImportContext context)
        {
            // Sets the stub flag, which marks the entity as a stub rather than a full entity.
            entity.Stub = value;
        }

        /// <summary>
        /// No element name counts as an XMI child of this entity.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }

        /// <summary>
        /// Reports a change on the target when the revision stored at the merge replication point
        /// has an older entity version than the current entity. For example, revision version 3
        /// against entity version 5 gives true. If no revision exists at that point, the result is
        /// false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(ConfigurableAiAssistantCommand entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            ConfigurableAiAssistantCommandRevision targetRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

            if (targetRevision != null && targetRevision.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Mirrors UpdateAttributes, with the same ignore list, the same per-attribute defaults and
        /// the same parsing, and returns false at the first difference. A parse failure throws
        /// instead of counting as unequal.
        /// </summary>
        public override bool CheckEqualityOnAttributes(ConfigurableAiAssistantCommand entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> attributesToIgnoreInMerge = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("Name", attributesToIgnoreInMerge))
            {
                if (attributes.ContainsKey("Name"))
                {
                    if (entity.Name != attributes["Name"])
                        return false;
                }
                else
                {
                    if (entity.Name != string.Empty)
                        return false;
                }
            }

            if (ExecuteAttributeMerge("IsTopLevelCommandInContextMenu", attributesToIgnoreInMerge))
            {
                if (attributes.ContainsKey("IsTopLevelCommandInContextMenu"))
                {
                    if (entity.IsTopLevelCommandInContextMenu != XmlConvert.ToBoolean(attributes["IsTopLevelCommandInContextMenu"]))
                        return false;
                }
                else
                {
                    if (entity.IsTopLevelCommandInContextMenu != false)
                        return false;
                }
            }

            if (ExecuteAttributeMerge("ContextMenuGroupName", attributesToIgnoreInMerge))
            {
                if (attributes.ContainsKey("ContextMenuGroupName"))
                {
                    if (entity.ContextMenuGroupName != attributes["ContextMenuGroupName"])
                        return false;
                }
                else
                {
                    if (entity.ContextMenuGroupName != string.Empty)
                        return false;
                }
            }

            if (ExecuteAttributeMerge("Icon", attributesToIgnoreInMerge))
            {
                if (attributes.ContainsKey("Icon"))
                {
                    // Icons are compared byte by byte after decoding; a stored null icon never
                    // equals a supplied value.
                    if (entity.Icon == null || !entity.Icon.SequenceEqual(Convert.FromBase64String(attributes["Icon"])))
                        return false;
                }
                else
                {
                    if (entity.Icon != null)
                        return false;
                }
            }

            if (ExecuteAttributeMerge("Localizations", attributesToIgnoreInMerge))
            {
                if (attributes.ContainsKey("Localizations"))
                {
                    if (entity.Localizations != attributes["Localizations"])
                        return false;
                }
                else
                {
                    // A missing Localizations attribute matches only a null value; an empty string
                    // counts as different.
                    if (entity.Localizations != null)
                        return false;
                }
            }

            if (ExecuteAttributeMerge("Weight", attributesToIgnoreInMerge))
            {
                if (attributes.ContainsKey("Weight"))
                {
                    if (entity.Weight != XmlConvert.ToInt64(attributes["Weight"]))
                        return false;
                }
                else
                {
                    if (entity.Weight != 0L)
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Compares references by the Id of the entity resolved from the old id, checking
        /// ConfigurableAiAssistant first and then StereoType, and returns the first non-equal
        /// state. A present key against an empty property is IsNotEqual before any lookup. An old
        /// id that cannot be resolved gives ReferenceNotValid. An absent key against a set property
        /// is IsNotEqual.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(ConfigurableAiAssistantCommand entity, Dictionary<string, string> references, ImportContext context)
        {
            if (references.ContainsKey("ConfigurableAiAssistant"))
            {
                if (entity.ConfigurableAiAssistant == null)
                    return ComparisionState.IsNotEqual;

                var configurableaiassistantValue = references["ConfigurableAiAssistant"];

                // A key present with a null value skips the lookup, so only the earlier null check
                // on the entity applies.
                if (configurableaiassistantValue != null)
                {
                    var configurableaiassistant = context.ConfigurableAiAssistantImportInstance.QueryNewEntityForOldId(configurableaiassistantValue, context);

                    if (configurableaiassistant == null)
                        return ComparisionState.ReferenceNotValid;

                    if (entity.ConfigurableAiAssistant.Id != configurableaiassistant.Id)
                        return ComparisionState.IsNotEqual;
                }
            }
            else
            {
                if (entity.ConfigurableAiAssistant != null)
                    return ComparisionState.IsNotEqual;
            }

            if (references.ContainsKey("StereoType"))
            {
                if (entity.StereoType == null)
                    return ComparisionState.IsNotEqual;

                var stereotypeValue = references["StereoType"];

                if (stereotypeValue != null)
                {
                    var stereotype = context.IStereoTypeImportInstance.QueryNewEntityForOldId(stereotypeValue, context);

                    if (stereotype == null)
                        return ComparisionState.ReferenceNotValid;

                    if (entity.StereoType.Id != stereotype.Id)
                        return ComparisionState.IsNotEqual;
                }
            }
            else
            {
                if (entity.StereoType != null)
                    return ComparisionState.IsNotEqual;
            }
            return ComparisionState.IsEqual;
        }

        /// <summary>
        /// Without file streams there is nothing to compare, so both file-stream checks report
        /// equality.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(ConfigurableAiAssistantCommand entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.IsEqual;
        }

        public override bool CheckEqualityOnFileStreams(ConfigurableAiAssistantCommand entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Builds a new dictionary holding only the six known attributes and drops any other XML
        /// attribute. Defaults are "" for Name and ContextMenuGroupName, "false" for
        /// IsTopLevelCommandInContextMenu and "0" for Weight. Icon and Localizations are copied
        /// only when present, which is why UpdateAttributes treats their absence as null.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            var importAttributes = new Dictionary<string, string>();

            if (xmlAttributes.ContainsKey("Name"))
            {
                importAttributes.Add("Name", xmlAttributes["Name"]);
            }
            else
            {
                importAttributes.Add("Name", string.Empty);
            }

            if (xmlAttributes.ContainsKey("IsTopLevelCommandInContextMenu"))
            {
                importAttributes.Add("IsTopLevelCommandInContextMenu", xmlAttributes["IsTopLevelCommandInContextMenu"]);
            }
            else
            {
                // XmlConvert.ToString(false) yields "false", which XmlConvert.ToBoolean parses
                // back in UpdateAttributes.
                importAttributes.Add("IsTopLevelCommandInContextMenu", XmlConvert.ToString(false));
            }

            if (xmlAttributes.ContainsKey("ContextMenuGroupName"))
            {
                importAttributes.Add("ContextMenuGroupName", xmlAttributes["ContextMenuGroupName"]);
            }
            else
            {
                importAttributes.Add("ContextMenuGroupName", string.Empty);
            }

            if (xmlAttributes.ContainsKey("Icon"))
            {
                importAttributes.Add("Icon", xmlAttributes["Icon"]);
            }

            if (xmlAttributes.ContainsKey("Localizations"))
            {
                importAttributes.Add("Localizations", xmlAttributes["Localizations"]);
            }

            if (xmlAttributes.ContainsKey("Weight"))
            {
                importAttributes.Add("Weight", xmlAttributes["Weight"]);
            }
            else
            {
                importAttributes.Add("Weight", XmlConvert.ToString(0));
            }

            return importAttributes;
        }

        /// <summary>
        /// Copies only the two known reference keys and adds no defaults; an absent key later means
        /// the reference is cleared or must be empty.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var importReferences = new Dictionary<string, string>();

            if (xmlReferences.ContainsKey("ConfigurableAiAssistant"))
            {
                importReferences.Add("ConfigurableAiAssistant", xmlReferences["ConfigurableAiAssistant"]);
            }
            if (xmlReferences.ContainsKey("StereoType"))
            {
                importReferences.Add("StereoType", xmlReferences["StereoType"]);
            } 
            return importReferences;
        }

        /// <summary>
        /// The entity has no child collections, so there are no children to read or remove.
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        /// <summary>
        /// Converts one attribute's text to its typed value, using the same conversions as
        /// UpdateAttributes: text stays text, booleans use XmlConvert, Icon is decoded from Base64
        /// and Weight becomes a long. An unknown name returns false with value null. Invalid text
        /// throws instead of returning false.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;

            if (attributeName == "Name")
            {
                value = attributeValue;
                return true;
            }
            else if (attributeName == "IsTopLevelCommandInContextMenu")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            else if (attributeName == "ContextMenuGroupName")
            {
                value = attributeValue;
                return true;
            }
            else if (attributeName == "Icon")
            {
                value = Convert.FromBase64String(attributeValue);
                return true;
            }
            else if (attributeName == "Localizations")
            {
                value = attributeValue;
                return true;
            }
            else if (attributeName == "Weight")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the revision point id of the entity's last revision and falls back to the base
        /// result when the entity has no revision.
        /// </summary>
        public override long GetLastRevisionId(ConfigurableAiAssistantCommand entity, ImportContext context)
        {
            var lastrevision = entity.GetLastRevision(context.NHibernateSession);

            if (lastrevision != null)
            {
                return lastrevision.ConfigurableAiAssistantCommandRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are collected only when an import mode is set and conflicts are
            // resolved in standard mode.
            if (context.Configuration.ImportMode != ImportMode.None && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Standard)
            {
                // Reads the deleted entities of the target project through the NHibernate session.
                var deletedConfigurableAiAssistantCommands = ConfigurableAiAssistantCommandRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);

                foreach (var revision in deletedConfigurableAiAssistantCommands)
                {
                    // Each deletion is identified by entity type, entity id and revision point id,
                    // with empty strings for the three remaining identifier parts.
                    var revisionIdentifier = new EntityRevisionImportIdentifier(typeof(ConfigurableAiAssistantCommand), revision.ConfigurableAiAssistantCommandId, string.Empty, string.Empty, string.Empty, revision.ConfigurableAiAssistantCommandRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(revisionIdentifier);
                }
            }
        }

        /// <summary>
        /// These names must match the keys read in GetReferences and UpdateRequiredReferences.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            yield return "ConfigurableAiAssistant";
            yield return "StereoType";
        }

        /// <summary>
        /// Lists the same six attributes, in the same order, as GetAttributes and the other
        /// attribute methods.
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
        /// A new empty list is returned on each call; this entity has no single-child collections.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// Clears both references that UpdateRequiredReferences sets.
        /// </summary>
        public override void ResetRequiredReferences(ConfigurableAiAssistantCommand entity, ImportContext context)
        {
            entity.ConfigurableAiAssistant = null;
            entity.StereoType = null;
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Adds nothing beyond the base behaviour.
            base.EnsureAttributeExists(attributes, context);

        }
    }
}
