/*
 * Imports RecentlySetting entities from XML into the entity model by filling the per-entity hooks
 * of EntityImportBase. GetAttributes and GetReferences first reduce the raw XML values to the
 * known keys, and they add defaults for IsDefaultSetting (false) and PatternExecutionKind (None).
 * UpdateAttributes and UpdateReferences then copy those values onto an entity.
 * CheckEqualityOnAttributes and CheckEqualityOnReferences compare the same values against an
 * existing entity, using the same defaults. References resolve through QueryNewEntityForOldId, and
 * any that do not resolve are recorded on the context as missing. Child elements, file streams and
 * required references are answered with empty bodies or fixed results.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using System.Xml;
    using ExportCommon = Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    
    public class RecentlySettingImport : EntityImportBase<RecentlySetting, ImportContext>
    {
        /// <summary>
        /// Returns AllReferencesSet without reading any argument, so this type never reports a
        /// required reference as outstanding.
        /// </summary>
        public override ExportCommon.RequiredReferencesState UpdateRequiredReferences(RecentlySetting entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            return ExportCommon.RequiredReferencesState.AllReferencesSet;
        }

        public override void UpdateAttributes(RecentlySetting entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Each attribute below is written only when ExecuteAttributeMerge accepts its name
            // against this ignore list from GetAttributesToIgnoreByUpdate; otherwise the entity's
            // current value stays untouched.
            var ignoredAttributes = this.GetAttributesToIgnoreByUpdate(entity, context);
            if (this.ExecuteAttributeMerge("SettingTime", ignoredAttributes))
            {
                // SettingTime has no default: when the key is absent the entity keeps its current
                // time, whereas the two attributes below are reset to a default.
                if (attributes.ContainsKey("SettingTime"))
                {
                    // Utc mode converts the parsed value to UTC, so a text carrying a +02:00
                    // offset is stored two hours earlier; malformed text throws a FormatException.
                    entity.SettingTime = XmlConvert.ToDateTime(attributes["SettingTime"], XmlDateTimeSerializationMode.Utc);
                }
            }

            if (this.ExecuteAttributeMerge("IsDefaultSetting", ignoredAttributes))
            {
                if (attributes.ContainsKey("IsDefaultSetting"))
                {
                    entity.IsDefaultSetting = XmlConvert.ToBoolean(attributes["IsDefaultSetting"]);
                }
                else
                {
                    // A missing IsDefaultSetting means false, the same default that GetAttributes
                    // inserts and that CheckEqualityOnAttributes assumes.
                    entity.IsDefaultSetting = false;
                }
            }

            if (this.ExecuteAttributeMerge("PatternExecutionKind", ignoredAttributes))
            {
                if (attributes.ContainsKey("PatternExecutionKind"))
                {
                    // The enum text is parsed by the context's XmlEnumConvert, the counterpart of
                    // the ToString call GetAttributes uses for the default.
                    entity.PatternExecutionKind = context.XmlEnumConvert.ToEnum<PatternKind>(attributes["PatternExecutionKind"]);
                }
                else
                {
                    // A missing PatternExecutionKind resets the entity to PatternKind.None rather
                    // than keeping its previous value.
                    entity.PatternExecutionKind = PatternKind.None;
                }
            }
        }

        public override void ReadFileStreamReference(RecentlySetting entity, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateFileStream(RecentlySetting entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Both references follow the same rules. A present key with a non-null old id is resolved
        /// and assigned. If it does not resolve, it is recorded as missing and the current value is
        /// kept. A present key with a null value changes nothing. An absent key clears the property
        /// only when removeReferences is true.
        /// </summary>
        public override void UpdateReferences(RecentlySetting entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            if (references.ContainsKey("SettingContextElement"))
            {
                var settingContextElement = references["SettingContextElement"];
                if (settingContextElement != null)
                {
                    var newEntity = context.IElementImportInstance.QueryNewEntityForOldId(settingContextElement, context);
                    if (newEntity != null)
                    {
                        entity.SettingContextElement = newEntity;
                    }
                    else
                    {
                        // The old id, the entity, its old id and the property name are handed to
                        // the context, so the link can be filled in once the target exists; the
                        // entity keeps its current reference meanwhile.
                        context.AddMissingReferenceAttribute(settingContextElement, entity, oldId, "SettingContextElement");
                    }
                }
            }
            else if (removeReferences)
            {
                // Without removeReferences, a reference missing from the input leaves the existing
                // link in place.
                entity.SettingContextElement = null;
            }

            if (references.ContainsKey("RecentlySettingElement"))
            {
                var recentlySettingElement = references["RecentlySettingElement"];
                if (recentlySettingElement != null)
                {
                    var newEntity = context.IElementImportInstance.QueryNewEntityForOldId(recentlySettingElement, context);
                    if (newEntity != null)
                    {
                        entity.RecentlySettingElement = newEntity;
                    }
                    else
                    {
                        context.AddMissingReferenceAttribute(recentlySettingElement, entity, oldId, "RecentlySettingElement");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.RecentlySettingElement = null;
            }
        }

        /// <summary>
        /// Only elements in the configured entities namespace can be children. Such an element
        /// without a type name throws ImportException. Because the switch has no cases, every
        /// element that gets past these checks is still reported as IsNoChildElement.
        /// </summary>
        public override ExportCommon.ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ExportCommon.ChildMergeState.IsNoChildElement;
            }

            if (this.GetEntityTypeName(xmlReader) == null)
            {
                throw new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ImportException("Child entity must provide a type name.");
            }

            var localName = xmlReader.LocalName;
            switch (localName)
            {
                default:
                    return ExportCommon.ChildMergeState.IsNoChildElement;
            }
        }

        public override void SetParent(RecentlySetting entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // Only a SettingGroup parent reached through its "RecentlySettings" collection sets
            // SettingGroup; any other parent or property name returns without change or error.
            if (parent is SettingGroup && parentChildPropertyName == "RecentlySettings")
            {
                entity.SettingGroup = (SettingGroup)parent;
                return;
            }
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        public override void SetUuid(RecentlySetting entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws FormatException on malformed text; the same applies to
            // SetOuid and SetCuid, and the getters use XmlConvert.ToString, the matching format.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(RecentlySetting entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(RecentlySetting entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(RecentlySetting entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(RecentlySetting entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(RecentlySetting entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(RecentlySetting entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // No local name is accepted as a child element, which agrees with MergeChildElement.
            switch (localName)
            {
                default:
                    return false;
            }
        }

        public override bool CheckForModificationsOnTarget(RecentlySetting entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Finds the revision recorded at the merge replication point; if the entity's Version
            // has since grown past it, the target was modified. For example, revision
            // EntityVersion 3 against Version 5 returns true, and equal versions or no revision at
            // that point return false.
            var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (revision != null && revision.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Mirrors UpdateAttributes and returns false at the first difference, applying the same
        /// defaults, so an absent SettingTime never counts as a difference while an absent
        /// IsDefaultSetting must match false and an absent PatternExecutionKind must match None.
        /// </summary>
        public override bool CheckEqualityOnAttributes(RecentlySetting entity, Dictionary<string, string> attributes, ImportContext context)
        {
            var ignoredAttributes = this.GetAttributesToIgnoreByUpdate(entity, context);
            if (this.ExecuteAttributeMerge("SettingTime", ignoredAttributes))
            {
                // DateTime inequality compares ticks only, not Kind, so the UTC-converted input is
                // compared by instant value with the stored time.
                if (attributes.ContainsKey("SettingTime") && entity.SettingTime != XmlConvert.ToDateTime(attributes["SettingTime"], XmlDateTimeSerializationMode.Utc))
                {
                    return false;
                }
            }

            if (this.ExecuteAttributeMerge("IsDefaultSetting", ignoredAttributes))
            {
                if (attributes.ContainsKey("IsDefaultSetting"))
                {
                    if (entity.IsDefaultSetting != XmlConvert.ToBoolean(attributes["IsDefaultSetting"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.IsDefaultSetting == true)
                    {
                        return false;
                    }
                }
            }

            if (this.ExecuteAttributeMerge("PatternExecutionKind", ignoredAttributes))
            {
                if (attributes.ContainsKey("PatternExecutionKind"))
                {
                    if (entity.PatternExecutionKind != context.XmlEnumConvert.ToEnum<PatternKind>(attributes["PatternExecutionKind"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.PatternExecutionKind != PatternKind.None)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Checks the two references in order and returns at the first decisive result. A present
        /// key with no current link is NotEqual. An old id that does not resolve is Undetermined. A
        /// different Id is NotEqual. An absent key with a current link is NotEqual. A present key
        /// whose value is null adds no difference.
        /// </summary>
        public override ExportCommon.ComparisionState CheckEqualityOnReferences(RecentlySetting entity, Dictionary<string, string> references, ImportContext context)
        {
            if (references.ContainsKey("SettingContextElement"))
            {
                if (entity.SettingContextElement == null)
                {
                    return ExportCommon.ComparisionState.NotEqual;
                }
                var settingContextElement = references["SettingContextElement"];
                if (settingContextElement != null)
                {
                    var newEntity = context.IElementImportInstance.QueryNewEntityForOldId(settingContextElement, context);
                    if (newEntity == null)
                    {
                        // Returning here skips the second reference, so a mismatch there is not
                        // reported once the first is Undetermined.
                        return ExportCommon.ComparisionState.Undetermined;
                    }
                    else
                    {
                        if (entity.SettingContextElement.Id != newEntity.Id)
                        {
                            return ExportCommon.ComparisionState.NotEqual;
                        }
                    }
                }
            }
            else
            {
                if (entity.SettingContextElement != null)
                {
                    return ExportCommon.ComparisionState.NotEqual;
                }
            }

            if (references.ContainsKey("RecentlySettingElement"))
            {
                if (entity.RecentlySettingElement == null)
                {
                    return ExportCommon.ComparisionState.NotEqual;
                }
                var recentlySettingElement = references["RecentlySettingElement"];
                if (recentlySettingElement != null)
                {
                    var newEntity = context.IElementImportInstance.QueryNewEntityForOldId(recentlySettingElement, context);
                    if (newEntity == null)
                    {
                        return ExportCommon.ComparisionState.Undetermined;
                    }
                    else
                    {
                        if (entity.RecentlySettingElement.Id != newEntity.Id)
                        {
                            return ExportCommon.ComparisionState.NotEqual;
                        }
                    }
                }
            }
            else
            {
                if (entity.RecentlySettingElement != null)
                {
                    return ExportCommon.ComparisionState.NotEqual;
                }
            }

            return ExportCommon.ComparisionState.Equal;
        }

        public override ExportCommon.ComparisionState PerformPreliminaryFileStreamCheck(RecentlySetting entity, XmlReader reader, ImportContext context)
        {
            // Fixed Equal: no file-stream content is compared for this type, which matches the
            // empty UpdateFileStream.
            return ExportCommon.ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(RecentlySetting entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Keeps only the three known attributes and drops all others. It also fills in the
        /// defaults, so later steps always see IsDefaultSetting and PatternExecutionKind. For
        /// example, input {SettingTime, Foo} yields SettingTime, IsDefaultSetting "false" and
        /// PatternExecutionKind as the text of None.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            var attributes = new Dictionary<string, string>();
            if (xmlAttributes.ContainsKey("SettingTime"))
            {
                attributes.Add("SettingTime", xmlAttributes["SettingTime"]);
            }

            if (xmlAttributes.ContainsKey("IsDefaultSetting"))
            {
                attributes.Add("IsDefaultSetting", xmlAttributes["IsDefaultSetting"]);
            }
            else
            {
                // XmlConvert.ToString(false) gives "false", which XmlConvert.ToBoolean reads back
                // in UpdateAttributes.
                attributes.Add("IsDefaultSetting", XmlConvert.ToString(false));
            }

            if (xmlAttributes.ContainsKey("PatternExecutionKind"))
            {
                attributes.Add("PatternExecutionKind", xmlAttributes["PatternExecutionKind"]);
            }
            else
            {
                attributes.Add("PatternExecutionKind", context.XmlEnumConvert.ToString(PatternKind.None));
            }

            return attributes;
        }

        /// <summary>
        /// Keeps only the two known reference keys, copying their values, including null,
        /// unchanged; absent keys stay absent, which UpdateReferences and CheckEqualityOnReferences
        /// treat as "no reference".
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var references = new Dictionary<string, string>();
            if (xmlReferences.ContainsKey("SettingContextElement"))
            {
                references.Add("SettingContextElement", xmlReferences["SettingContextElement"]);
            }
            if (xmlReferences.ContainsKey("RecentlySettingElement"))
            {
                references.Add("RecentlySettingElement", xmlReferences["RecentlySettingElement"]);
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
        /// Converts one named attribute with the same parsing as UpdateAttributes; an unknown name
        /// returns false with value null, while bad text for a known name throws instead of
        /// returning false.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            if (attributeName == "SettingTime")
            {
                value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                return true;
            }

            if (attributeName == "IsDefaultSetting")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }

            if (attributeName == "PatternExecutionKind")
            {
                value = context.XmlEnumConvert.ToEnum<PatternKind>(attributeValue);
                return true;
            }

            return false;
        }

        public override long GetLastRevisionId(RecentlySetting entity, ImportContext context)
        {
            // Uses the revision point id of the latest revision and defers to the base
            // implementation when the entity has no revision yet.
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.RecentlySettingRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are registered only for merging imports: not CreateAlways and with
            // BulkMerge conflict resolution.
            if (context.Configuration.ImportMode != ImportMode.CreateAlways &&
                context.Configuration.ConflictResolutionMode == ConflictResolutionMode.BulkMerge)
            {
                var deletedEntities = RecentlySettingRevisionExtension.GetDeletedEntities(null,
                    context.NHibernateSession, context.TargetProjectUuid);

                foreach (var deletedEntity in deletedEntities)
                {
                    // Each deleted revision is identified by its entity id and revision point id,
                    // with the three unique-id strings left empty.
                    var deletedRevisionIdentifier = new EntityRevisionImportIdentifier(
                        typeof (RecentlySetting), deletedEntity.RecentlySettingId, string.Empty, string.Empty, string.Empty,
                        deletedEntity.RecentlySettingRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(deletedRevisionIdentifier);
                }
            }
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // These names match the keys GetReferences keeps and UpdateReferences reads, so a new
            // reference must be added in all of them.
            yield return "SettingContextElement";
            yield return "RecentlySettingElement";
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // These names match the keys handled in GetAttributes, UpdateAttributes,
            // CheckEqualityOnAttributes and TryGetValue.
            yield return "SettingTime";
            yield return "IsDefaultSetting";
            yield return "PatternExecutionKind";
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // A new empty list is returned on each call, as this type has no single-child
            // collections.
            return new List<string>();
        }

        public override void ResetRequiredReferences(RecentlySetting entity, ImportContext context)
        {
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Adds nothing to the base behaviour; the defaults for this type are applied in
            // GetAttributes instead.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
