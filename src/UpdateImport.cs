/*
 * Imports Update entities from XML by filling in the type-specific hooks of EntityImportBase.
 * Incoming attributes are first normalized by GetAttributes, then written by UpdateAttributes or
 * compared by CheckEqualityOnAttributes, and all three apply the same defaults and XmlConvert
 * parsing. The ExtendingRelease and ProductionSnapshot references are resolved through the Release
 * and ProductionSnapshot importers on the shared ImportContext, which map old ids to new entities.
 * A reference that cannot be mapped is recorded on the context rather than assigned. Children in
 * four named collections are registered on context.ImportInformation and merged through the base
 * class helpers.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Holds no state of its own; everything it reads or writes goes through the entity, the
    /// attribute and reference dictionaries, or the ImportContext passed into each call.
    /// </summary>
    public class UpdateImport : EntityImportBase<Update, ImportContext>
    {
        #region References

        /// <summary>
        /// Update declares no required references, so this always reports ReferencesOk and nothing
        /// holds back creation; both references are handled later in UpdateReferences instead.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(Update entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            return RequiredReferencesState.ReferencesOk;
        }

        #endregion References

        #region Attributes

        /// <summary>
        /// Each of the four attributes is written only when ExecuteAttributeMerge allows it for the
        /// ignore list. A missing key resets the property to a default rather than keeping the old
        /// value: Path and UpdateVersion become null, IsRelativePath false, and Name empty.
        /// </summary>
        public override void UpdateAttributes(Update entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The ignore list is computed once here and reused for every attribute below.
            IList<string> attributesToIgnoreByUpdate = this.GetAttributesToIgnoreByUpdate(entity, context);
            if (this.ExecuteAttributeMerge("Path", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Path"))
                {
                    entity.Path = attributes["Path"];
                }
                else
                {
                    // An import that omits Path therefore wipes an existing Path unless Path is in
                    // the ignore list.
                    entity.Path = null;
                }
            }
            if (this.ExecuteAttributeMerge("IsRelativePath", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("IsRelativePath"))
                {
                    // XmlConvert.ToBoolean accepts "true", "false", "1" or "0"; any other text
                    // throws a FormatException and aborts the whole attribute update.
                    entity.IsRelativePath = XmlConvert.ToBoolean(attributes["IsRelativePath"]);
                }
                else
                {
                    entity.IsRelativePath = default(bool);
                }
            }
            if (this.ExecuteAttributeMerge("UpdateVersion", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("UpdateVersion"))
                {
                    // For example, "42" becomes 42; text outside the Int64 range throws an
                    // OverflowException.
                    entity.UpdateVersion = XmlConvert.ToInt64(attributes["UpdateVersion"]);
                }
                else
                {
                    entity.UpdateVersion = null;
                }
            }
            if (this.ExecuteAttributeMerge("Name", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Name"))
                {
                    entity.Name = attributes["Name"];
                }
                else
                {
                    // Name falls back to the empty string, not null, which matches the default
                    // GetAttributes inserts.
                    entity.Name = string.Empty;
                }
            }
        }

        /// <summary>
        /// Mirrors UpdateAttributes check for check, with the same ignore list, parsing and
        /// missing-key defaults, and returns false at the first difference. A true result means
        /// UpdateAttributes would change none of the attributes it is allowed to merge, so the two
        /// methods must be kept in step whenever an attribute is added.
        /// </summary>
        public override bool CheckEqualityOnAttributes(Update entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> attributesToIgnoreByUpdate = this.GetAttributesToIgnoreByUpdate(entity, context);
            if (this.ExecuteAttributeMerge("Path", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Path"))
                {
                    // The static Equals compares strings by value and ordinally, so "Name" and
                    // "name" count as different.
                    if (!Equals(entity.Path, attributes["Path"]))
                    {
                        return false;
                    }
                }
                else if (!Equals(entity.Path, null))
                {
                    return false;
                }
            }
            if (this.ExecuteAttributeMerge("IsRelativePath", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("IsRelativePath"))
                {
                    // Both sides are boxed bools, and Equals compares their values; unparsable
                    // text throws here just as it does in UpdateAttributes.
                    if (!Equals(entity.IsRelativePath, XmlConvert.ToBoolean(attributes["IsRelativePath"])))
                    {
                        return false;
                    }
                }
                else if (!Equals(entity.IsRelativePath, default(bool)))
                {
                    return false;
                }
            }
            if (this.ExecuteAttributeMerge("UpdateVersion", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("UpdateVersion"))
                {
                    // A null UpdateVersion boxes to null, so Equals(null, 42L) is false and the
                    // entity is reported as different; a stored 42 boxes to a long and matches the
                    // parsed 42.
                    if (!Equals(entity.UpdateVersion, XmlConvert.ToInt64(attributes["UpdateVersion"])))
                    {
                        return false;
                    }
                }
                else if (!Equals(entity.UpdateVersion, null))
                {
                    return false;
                }
            }
            if (this.ExecuteAttributeMerge("Name", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Name"))
                {
                    if (!Equals(entity.Name, attributes["Name"]))
                    {
                        return false;
                    }
                }
                else if (!Equals(entity.Name, string.Empty))
                {
                    return false;
                }
            }
            return true;
        }

        #endregion Attributes

        #region FileStreams

        /// <summary>
        /// Update has no file stream columns, so reading a file stream reference does nothing.
        /// </summary>
        public override void ReadFileStreamReference(Update entity, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateFileStream(Update entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// With no file streams to compare, the preliminary check always reports Equal.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(Update entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Equal;
        }

        /// <summary>
        /// This always returns true, so file streams never make an Update count as changed.
        /// </summary>
        public override bool CheckEqualityOnFileStreams(Update entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        #endregion FileStreams

        #region References

        /// <summary>
        /// For each reference key that is present, the old id is mapped to a new entity through the
        /// matching importer. On success the property is set; on failure the old id, entity, oldId
        /// and property name are recorded via AddMissingReferenceAttribute and the current value is
        /// kept. A present key holding a null value changes nothing.
        /// </summary>
        public override void UpdateReferences(Update entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            if (references.ContainsKey("ExtendingRelease"))
            {
                var oldReference = references["ExtendingRelease"];
                // A present but null value leaves the property as it is, which differs from an
                // absent key, where the value may be cleared.
                if (oldReference != null)
                {
                    var releaseEntity = context.ReleaseImportInstance.QueryNewEntityForOldId(oldReference, context);
                    if (releaseEntity != null)
                    {
                        entity.ExtendingRelease = releaseEntity;
                    }
                    else
                    {
                        // The property keeps its previous value here, and the unresolved link is
                        // recorded on the context.
                        context.AddMissingReferenceAttribute(oldReference, entity, oldId, "ExtendingRelease");
                    }
                }
            }
            else
            {
                // An absent key clears the reference only when the caller asks for removal;
                // otherwise the existing link survives the import.
                if (removeReferences)
                {
                    entity.ExtendingRelease = null;
                }
            }
            if (references.ContainsKey("ProductionSnapshot"))
            {
                var oldReference = references["ProductionSnapshot"];
                if (oldReference != null)
                {
                    var productionSnapshotEntity = context.ProductionSnapshotImportInstance.QueryNewEntityForOldId(oldReference, context);
                    if (productionSnapshotEntity != null)
                    {
                        entity.ProductionSnapshot = productionSnapshotEntity;
                    }
                    else
                    {
                        context.AddMissingReferenceAttribute(oldReference, entity, oldId, "ProductionSnapshot");
                    }
                }
            }
            else
            {
                if (removeReferences)
                {
                    entity.ProductionSnapshot = null;
                }
            }
        }

        /// <summary>
        /// Checks ExtendingRelease before ProductionSnapshot and returns the first difference it
        /// finds. Missing means presence disagrees or the Ids differ, and ReferenceNotImported
        /// means the old id has no new entity yet. A present key with a null value passes as long
        /// as the entity has some reference, because only the non-null branch compares Ids.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(Update entity, Dictionary<string, string> references, ImportContext context)
        {
            if (references.ContainsKey("ExtendingRelease"))
            {
                // If the import names a reference but the entity has none, the result is Missing
                // before the value is even examined.
                if (entity.ExtendingRelease == null)
                {
                    return ComparisionState.Missing;
                }
                var oldReference = references["ExtendingRelease"];
                if (oldReference != null)
                {
                    var otherEntity = context.ReleaseImportInstance.QueryNewEntityForOldId(oldReference, context);
                    if (otherEntity == null)
                    {
                        // This is reported separately from Missing, because the target has not
                        // been mapped yet and a difference cannot be decided.
                        return ComparisionState.ReferenceNotImported;
                    }
                    else
                    {
                        // Entities are compared by Id rather than by object identity, so two
                        // separately loaded instances of the same release still match.
                        if (entity.ExtendingRelease.Id != otherEntity.Id)
                        {
                            return ComparisionState.Missing;
                        }
                    }
                }
            }
            else
            {
                // If the import has no key but the entity still holds a reference, the result is
                // Missing, even though UpdateReferences clears it only when removeReferences is
                // set.
                if (entity.ExtendingRelease != null)
                {
                    return ComparisionState.Missing;
                }
            }
            if (references.ContainsKey("ProductionSnapshot"))
            {
                if (entity.ProductionSnapshot == null)
                {
                    return ComparisionState.Missing;
                }
                var oldReference = references["ProductionSnapshot"];
                if (oldReference != null)
                {
                    var otherEntity = context.ProductionSnapshotImportInstance.QueryNewEntityForOldId(oldReference, context);
                    if (otherEntity == null)
                    {
                        return ComparisionState.ReferenceNotImported;
                    }
                    else
                    {
                        if (entity.ProductionSnapshot.Id != otherEntity.Id)
                        {
                            return ComparisionState.Missing;
                        }
                    }
                }
            }
            else
            {
                if (entity.ProductionSnapshot != null)
                {
                    return ComparisionState.Missing;
                }
            }
            return ComparisionState.Equal;
        }

        #endregion References

        #region Parent

        /// <summary>
        /// The entity is attached only when the parent is a Release and the property is "Updates".
        /// Any other parent or property name is ignored without error, and entity.Release stays
        /// unchanged.
        /// </summary>
        public override void SetParent(Update entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            if ((parent is Release) && parentChildPropertyName == "Updates")
            {
                entity.Release = (Release)parent;
                return;
            }
        }

        #endregion Parent

        #region Child Entities

        /// <summary>
        /// Returns true for exactly the four collection names that ReadChildEntities,
        /// RemoveChildren and MergeChildElement also use. The match is case-sensitive, and any
        /// other name returns false.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            var result = false;
            switch (localName)
            {
                case "ComponentReferences":
                {
                    result = true;
                    break;
                }
                case "DevTemplateReferences":
                {
                    result = true;
                    break;
                }
                case "SystemTemplateUpdates":
                {
                    result = true;
                    break;
                }
                case "Patches":
                {
                    result = true;
                    break;
                }
                default:
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Registers the existing children of all four collections on context.ImportInformation.
        /// Each helper loads the Update again by Id rather than sharing one loaded instance.
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            this.ReadComponentReferencesChild(entityIdentifier, context);
            this.ReadDevTemplateReferencesChild(entityIdentifier, context);
            this.ReadSystemTemplateUpdatesChild(entityIdentifier, context);
            this.ReadPatchesChild(entityIdentifier, context);
        }

        /// <summary>
        /// The collection names passed here must match the ones used in ReadChildEntities and
        /// MergeChildElement, or those children will not be removed.
        /// </summary>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            this.RemoveChildrenFromCollection("ComponentReferences", entityIdentifier, context, replicationPoint);
            this.RemoveChildrenFromCollection("DevTemplateReferences", entityIdentifier, context, replicationPoint);
            this.RemoveChildrenFromCollection("SystemTemplateUpdates", entityIdentifier, context, replicationPoint);
            this.RemoveChildrenFromCollection("Patches", entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// The select condition always returns true, so every ComponentReference is registered. Its
        /// identifier is built from its runtime type, entity identifier, Uuid, Ouid, Cuid and
        /// deviance identifier, all taken from the ComponentReference importer.
        /// </summary>
        private void ReadComponentReferencesChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            var entity = EntityManager.Load<Update>(entityIdentifier.Id, context);
            Func<ComponentReference, bool> selectCondition = childEntityInstance => true;
            foreach (var childEntity in entity.ComponentReferences.Where(selectCondition))
            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "ComponentReferences", new EntityImportIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context), context.ComponentReferenceImportInstance.GetUuid(childEntity, context), context.ComponentReferenceImportInstance.GetOuid(childEntity, context), context.ComponentReferenceImportInstance.GetCuid(childEntity, context), context.ComponentReferenceImportInstance.GetDevianceEntityIdentifier(childEntity, context)));
            }
        }

        /// <summary>
        /// Uses the same pattern for Patches, taking its identifier parts from the Patch importer;
        /// every patch is registered.
        /// </summary>
        private void ReadPatchesChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            var entity = EntityManager.Load<Update>(entityIdentifier.Id, context);
            Func<Patch, bool> selectCondition = childEntityInstance => true;
            foreach (var childEntity in entity.Patches.Where(selectCondition))
            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "Patches", new EntityImportIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context), context.PatchImportInstance.GetUuid(childEntity, context), context.PatchImportInstance.GetOuid(childEntity, context), context.PatchImportInstance.GetCuid(childEntity, context), context.PatchImportInstance.GetDevianceEntityIdentifier(childEntity, context)));
            }
        }

        /// <summary>
        /// Uses the same pattern for DevTemplateReferences, using the DevTemplateReference
        /// importer; no child is filtered out.
        /// </summary>
        private void ReadDevTemplateReferencesChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            var entity = EntityManager.Load<Update>(entityIdentifier.Id, context);
            Func<DevTemplateReference, bool> selectCondition = childEntityInstance => true;
            foreach (var childEntity in entity.DevTemplateReferences.Where(selectCondition))
            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "DevTemplateReferences", new EntityImportIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context), context.DevTemplateReferenceImportInstance.GetUuid(childEntity, context), context.DevTemplateReferenceImportInstance.GetOuid(childEntity, context), context.DevTemplateReferenceImportInstance.GetCuid(childEntity, context), context.DevTemplateReferenceImportInstance.GetDevianceEntityIdentifier(childEntity, context)));
            }
        }

        /// <summary>
        /// Uses the same pattern for SystemTemplateUpdates, using the SystemTemplateUpdate
        /// importer; no child is filtered out.
        /// </summary>
        private void ReadSystemTemplateUpdatesChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            var entity = EntityManager.Load<Update>(entityIdentifier.Id, context);
            Func<SystemTemplateUpdate, bool> selectCondition = childEntityInstance => true;
            foreach (var childEntity in entity.SystemTemplateUpdates.Where(selectCondition))
            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "SystemTemplateUpdates", new EntityImportIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context), context.SystemTemplateUpdateImportInstance.GetUuid(childEntity, context), context.SystemTemplateUpdateImportInstance.GetOuid(childEntity, context), context.SystemTemplateUpdateImportInstance.GetCuid(childEntity, context), context.SystemTemplateUpdateImportInstance.GetDevianceEntityIdentifier(childEntity, context)));
            }
        }

        /// <summary>
        /// Merges one child XML element into the matching collection. In any ImportMode other than
        /// Default, MergeChildCollection first gets a chance to fill importIdentifier, which is
        /// then passed to MergeOrCreateEntity. In Default mode importIdentifier stays null when
        /// MergeOrCreateEntity is called.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Elements outside the configured entities namespace are reported as Missing before
            // the type name is read, so they cannot raise the exception below.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Missing;
            }
            string entityType = this.GetEntityTypeName(xmlReader);
            if (entityType == null)
            {
                // A child in the right namespace that has no type name stops the import instead of
                // being skipped.
                throw new ImportException("Child entity must provide a type name.");
            }
            EntityImportIdentifier importIdentifier = null;
            switch (xmlReader.LocalName)
            {
                case "ComponentReferences":
                {
                    // For example, with ImportMode.Default this call is skipped and
                    // MergeOrCreateEntity receives a null importIdentifier.
                    if (context.Configuration.ImportMode != ImportMode.Default)
                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "ComponentReferences", entityType, xmiId, uuid, ouid, cuid, context, parentImportMode, out importIdentifier);
                    }
                    
                    return MergeOrCreateEntity(xmlReader, entityType, entityIdentifier, "ComponentReferences", importIdentifier, context, parentImportMode);
                }
                case "DevTemplateReferences":
                {
                    if (context.Configuration.ImportMode != ImportMode.Default)
                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "DevTemplateReferences", entityType, xmiId, uuid, ouid, cuid, context, parentImportMode, out importIdentifier);
                    }
                    
                    return MergeOrCreateEntity(xmlReader, entityType, entityIdentifier, "DevTemplateReferences", importIdentifier, context, parentImportMode);
                }
                case "SystemTemplateUpdates":
                {
                    if (context.Configuration.ImportMode != ImportMode.Default)
                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "SystemTemplateUpdates", entityType, xmiId, uuid, ouid, cuid, context, parentImportMode, out importIdentifier);
                    }
                    
                    return MergeOrCreateEntity(xmlReader, entityType, entityIdentifier, "SystemTemplateUpdates", importIdentifier, context, parentImportMode);
                }
                case "Patches":
                {
                    if (context.Configuration.ImportMode != ImportMode.Default)
                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "Patches", entityType, xmiId, uuid, ouid, cuid, context, parentImportMode, out importIdentifier);
                    }
                    
                    return MergeOrCreateEntity(xmlReader, entityType, entityIdentifier, "Patches", importIdentifier, context, parentImportMode);
                }
                default:
                {
                    // Unknown local names are reported as Missing rather than raising an error.
                    return ChildMergeState.Missing;
                }
            }
        }

        #endregion Child Entities

        #region Document level attributes

        /// <summary>
        /// The identifier is stored as a Guid; text that XmlConvert.ToGuid cannot parse throws a
        /// FormatException.
        /// </summary>
        public override void SetUuid(Update entity, string uuid, ImportContext context)
        {
            var value = XmlConvert.ToGuid(uuid);
            entity.Uuid = value;
        }

        public override string GetUuid(Update entity, ImportContext context)
        {
            // Returns the Guid as text through XmlConvert.ToString, so the string read back may be
            // formatted differently from the one passed to SetUuid while naming the same Guid.
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Ouid follows the same Guid parsing and formatting rules as Uuid.
        /// </summary>
        public override void SetOuid(Update entity, string ouid, ImportContext context)
        {
            var value = XmlConvert.ToGuid(ouid);
            entity.Ouid = value;
        }

        public override string GetOuid(Update entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Cuid follows the same Guid parsing and formatting rules as Uuid.
        /// </summary>
        public override void SetCuid(Update entity, string cuid, ImportContext context)
        {
            var value = XmlConvert.ToGuid(cuid);
            entity.Cuid = value;
        }

        public override string GetCuid(Update entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        #endregion

        #region Global Attributes

        /// <summary>
        /// The IsStub flag is stored on the entity's Stub property.
        /// </summary>
        public override void SetIsStub(Update entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        #endregion

        #region Optional

        /// <summary>
        /// Reports true, which matches the Uuid, Ouid and Cuid accessors above that read and write
        /// real Guid values.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Copies only the four known attributes and drops any other keys. Missing IsRelativePath
        /// and Name are filled with defaults, while Path and UpdateVersion stay absent so that
        /// UpdateAttributes later sets them to null. For example, {Path:"x", Foo:"y"} becomes
        /// {Path:"x", IsRelativePath:"false", Name:""}.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            var result = new Dictionary<string, string>();
            if (xmlAttributes.ContainsKey("Path"))
            {
                result.Add("Path", xmlAttributes["Path"]);
            }
            if (xmlAttributes.ContainsKey("IsRelativePath"))
            {
                result.Add("IsRelativePath", xmlAttributes["IsRelativePath"]);
            }
            else
            {
                // XmlConvert.ToString(false) yields "false", which parses back to the same default
                // that UpdateAttributes uses.
                result.Add("IsRelativePath", XmlConvert.ToString(default(bool)));
            }
            if (xmlAttributes.ContainsKey("UpdateVersion"))
            {
                result.Add("UpdateVersion", xmlAttributes["UpdateVersion"]);
            }
            if (xmlAttributes.ContainsKey("Name"))
            {
                result.Add("Name", xmlAttributes["Name"]);
            }
            else
            {
                result.Add("Name", string.Empty);
            }
            return result;
        }

        /// <summary>
        /// Copies only the two known reference keys, keeping null values as they are; an absent key
        /// stays absent, and UpdateReferences treats that as a possible removal.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var result = new Dictionary<string, string>();
            if (xmlReferences.ContainsKey("ExtendingRelease"))
            {
                result.Add("ExtendingRelease", xmlReferences["ExtendingRelease"]);
            }
            if (xmlReferences.ContainsKey("ProductionSnapshot"))
            {
                result.Add("ProductionSnapshot", xmlReferences["ProductionSnapshot"]);
            }
            return result;
        }

        /// <summary>
        /// These names and the keys read in UpdateReferences and GetReferences must stay identical.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            yield return "ExtendingRelease";
            yield return "ProductionSnapshot";
        }

        /// <summary>
        /// These names must stay identical to the keys handled in GetAttributes, UpdateAttributes
        /// and TryGetValue.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "Path";
            yield return "IsRelativePath";
            yield return "UpdateVersion";
            yield return "Name";
        }

        /// <summary>
        /// Update has no single-child collections; a new empty list is returned on each call.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// Converts a raw attribute string using the same parsing as UpdateAttributes. Unknown
        /// names return false with value set to null, while bad text for a known name throws rather
        /// than returning false. For example, ("UpdateVersion", "7") yields a boxed long 7.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            if (attributeName == "Path")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "IsRelativePath")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "UpdateVersion")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            if (attributeName == "Name")
            {
                value = attributeValue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds nothing to the base behaviour; the defaults for this type are filled in by
        /// GetAttributes instead.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        /// <summary>
        /// This does nothing, because UpdateRequiredReferences declares no required references to
        /// reset.
        /// </summary>
        public override void ResetRequiredReferences(Update entity, ImportContext context)
        {
        }

        #endregion Optional
    }
}
