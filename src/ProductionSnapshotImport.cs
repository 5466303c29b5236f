using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ProductionSnapshotImport : EntityImportBase<ProductionSnapshot, ImportContext>
    {
        #region Overrides of EntityImportBase<Entity,ImportContext>

        /// <summary>
        /// Updates the required references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityId">The entity id.</param>
        /// <param name="oldId">The old id.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="parentChildPropertyName">The parent child property name.</param>
        /// <param name="references">The references.</param>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="elementImportMode">The element import mode.</param>
        /// <param name="context">The context.</param>
        /// <returns>Required references state</returns>
        public override RequiredReferencesState UpdateRequiredReferences(ProductionSnapshot entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, System.Collections.Generic.Dictionary<String, String> references, System.Xml.XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // Update and Patch are resolved later in UpdateReferences, so no reference is required
            // before this entity is created.
            return RequiredReferencesState.IGNORED;
        }

        /// <summary>
        /// Updates the attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="attributes">The attributes.</param>
        /// <param name="context">The context.</param>
        public override void UpdateAttributes(ProductionSnapshot entity, System.Collections.Generic.Dictionary<String, String> attributes, ImportContext context)
        {
            // Attributes on this list are neither written nor cleared here.
            // CheckEqualityOnAttributes uses the same list, so ignored attributes never cause a
            // difference.
            var attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            if(ExecuteAttributeMerge("IsFullExport", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("IsFullExport"))
                {
                    // XmlConvert accepts only "true", "false", "1" and "0". Any other text throws
                    // a FormatException and stops this entity's update.
                    entity.IsFullExport = XmlConvert.ToBoolean(attributes["IsFullExport"]);
                }
                else entity.IsFullExport = null;
            }
            if(ExecuteAttributeMerge("SystemExport", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("SystemExport"))
                {
                    entity.SystemExport = attributes["SystemExport"];
                }
                else entity.SystemExport = null;
            }
            if(ExecuteAttributeMerge("WixServerInstallerFile", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("WixServerInstallerFile"))
                {
                    entity.WixServerInstallerFile = attributes["WixServerInstallerFile"];
                }
                else entity.WixServerInstallerFile = null;
            }
            if(ExecuteAttributeMerge("WixServerPatchFile", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("WixServerPatchFile"))
                {
                    entity.WixServerPatchFile = attributes["WixServerPatchFile"];
                }
                else entity.WixServerPatchFile = null;
            }
            if(ExecuteAttributeMerge("WixClientInstallerFile", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("WixClientInstallerFile"))
                {
                    entity.WixClientInstallerFile = attributes["WixClientInstallerFile"];
                }
                else entity.WixClientInstallerFile = null;
            }
            if(ExecuteAttributeMerge("WixClientPatchFile", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("WixClientPatchFile"))
                {
                    entity.WixClientPatchFile = attributes["WixClientPatchFile"];
                }
                else entity.WixClientPatchFile = null;
            }
            if(ExecuteAttributeMerge("ComponentImage", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ComponentImage"))
                {
                    entity.ComponentImage = attributes["ComponentImage"];
                }
                else entity.ComponentImage = null;
            }
            if(ExecuteAttributeMerge("TemplateImage", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("TemplateImage"))
                {
                    entity.TemplateImage = attributes["TemplateImage"];
                }
                else entity.TemplateImage = null;
            }
            if(ExecuteAttributeMerge("WixWebClientInstallerFile", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("WixWebClientInstallerFile"))
                {
                    entity.WixWebClientInstallerFile = attributes["WixWebClientInstallerFile"];
                }
                else entity.WixWebClientInstallerFile = null;
            }
            if(ExecuteAttributeMerge("WixWebClientPatchFile", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("WixWebClientPatchFile"))
                {
                    entity.WixWebClientPatchFile = attributes["WixWebClientPatchFile"];
                }
                else entity.WixWebClientPatchFile = null;
            }
        }

        /// <summary>
        /// Reads the file stream reference.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">The context.</param>
        public override void ReadFileStreamReference(ProductionSnapshot entity, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Updates the file stream.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="fileStreamColumnName">Name of the file stream column.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">The context.</param>
        public override void UpdateFileStream(ProductionSnapshot entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Updates the references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="oldId">The old id.</param>
        /// <param name="references">The references.</param>
        /// <param name="removeReferences">if set to <c>true</c> [remove references].</param>
        /// <param name="context">The context.</param>
        public override void UpdateReferences(ProductionSnapshot entity, string oldId, System.Collections.Generic.Dictionary<String, String> references, bool removeReferences, ImportContext context)
        {
            if (references.ContainsKey("Update"))
            {
                var updateOldId = references["Update"];
                if (updateOldId != null)
                {
                    // The old id from the file is mapped to the entity already imported for it.
                    // That Update must therefore have been imported before this reference can be
                    // resolved.
                    var relationOldUpdate = context.UpdateImportInstance.QueryNewEntityForOldId(updateOldId, context);
                    if (relationOldUpdate != null)
                        entity.Update = relationOldUpdate;
                    else context.AddMissingReferenceAttribute(updateOldId, entity, oldId, "Update");
                }
            }
            else if (removeReferences) entity.Update = null;
            if (references.ContainsKey("Patch"))
            {
                var patchOldId = references["Patch"];
                if (patchOldId != null)
                {
                    // The Patch is resolved through the Patch importer. It must have been imported
                    // for this old id to map to an entity.
                    var relationOldPatch = context.PatchImportInstance.QueryNewEntityForOldId(patchOldId, context);
                    if (relationOldPatch != null)
                        entity.Patch = relationOldPatch;
                    else context.AddMissingReferenceAttribute(patchOldId, entity, oldId, "Patch");
                }
            }
            else if (removeReferences) entity.Patch = null;
        }

        /// <summary>
        /// Merges the child element.
        /// </summary>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="xmiId">The xmi id.</param>
        /// <param name="uuid">The uuid.</param>
        /// <param name="ouid">The ouid.</param>
        /// <param name="cuid">The cuid.</param>
        /// <param name="context">The context.</param>
        /// <param name="parentImportMode">The parent import mode.</param>
        /// <returns>
        /// The state of the child merge
        /// </returns>
        /// <exception cref="ImportException">Child entity must provide a type name.</exception>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Children from any other namespace are not handled here. They are reported as
            // NOT_SUPPORTED so that another handler can decide what to do with them.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace) return ChildMergeState.NOT_SUPPORTED;

            var entityTypeName = this.GetEntityTypeName(xmlReader);
            if (entityTypeName == null)
            {
                // Every supported child must carry a type name, because MergeSingleChild and
                // MergeOrCreateEntity need it to pick the concrete entity type.
                throw new ImportException("Child entity must provide a type name.");
            }

            EntityImportIdentifier childEntity = null;

            switch (xmlReader.LocalName)
            {
                case "ProductionSnapshotBinary":
                    // Outside MERGE_ONLY mode the binary child is first matched against the
                    // existing child, and the match goes out through childEntity. In MERGE_ONLY
                    // mode childEntity stays null, so MergeOrCreateEntity is handed no existing
                    // child to pair with.
                    if(context.Configuration.ImportMode != ImportMode.MERGE_ONLY) this.MergeSingleChild(xmlReader, entityIdentifier, "ProductionSnapshotBinary", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out childEntity);
                    return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "ProductionSnapshotBinary", childEntity, context, parentImportMode);
            }

            // Any child element name except ProductionSnapshotBinary is left to the caller as
            // unsupported.
            return ChildMergeState.NOT_SUPPORTED;
        }

        /// <summary>
        /// Sets the parent.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="parentChildPropertyName">Name of the parent child property.</param>
        /// <param name="context">The context.</param>
        public override void SetParent(ProductionSnapshot entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // The parent is linked only when it is a Release and the child arrived through its
            // ProductionSnapshots collection. Any other parent leaves Release unchanged.
            if (parent is Release && parentChildPropertyName == "ProductionSnapshots")
            {
                entity.Release = (Release)parent;
            }
        }

        /// <summary>
        /// Supportses the unique identifiers.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>
        ///   <c>true</c> if [supports unique identifiers] [the specified context]; otherwise, <c>false</c>.
        /// </returns>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // This entity carries Uuid, Ouid and Cuid, so matching can use these identifiers.
            return true;
        }

        /// <summary>
        /// Sets the uuid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="uuid">The uuid.</param>
        /// <param name="context">The context.</param>
        public override void SetUuid(ProductionSnapshot entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws a FormatException on text that is not a GUID and an
            // ArgumentNullException on null, so every incoming identifier must be well formed.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        /// <summary>
        /// Gets the uuid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override string GetUuid(ProductionSnapshot entity, ImportContext context)
        {
            // This is the inverse of SetUuid, so a value written and read back round-trips as the
            // same GUID text.
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Sets the ouid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="ouid">The ouid.</param>
        /// <param name="context">The context.</param>
        public override void SetOuid(ProductionSnapshot entity, string ouid, ImportContext context)
        {
            // Ouid is parsed under the same GUID rules as Uuid.
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        /// <summary>
        /// Gets the ouid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override string GetOuid(ProductionSnapshot entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Sets the cuid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="cuid">The cuid.</param>
        /// <param name="context">The context.</param>
        public override void SetCuid(ProductionSnapshot entity, string cuid, ImportContext context)
        {
            // Cuid is parsed under the same GUID rules as Uuid.
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        /// <summary>
        /// Gets the cuid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override string GetCuid(ProductionSnapshot entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Sets the stub flag.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        /// <param name="context">The context.</param>
        public override void SetIsStub(ProductionSnapshot entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        /// <summary>
        /// Determines whether the localName is reserved for an embedded XMI element. This method
        /// is used to determine whether an ID has to be updated or not, because IDs of embedded
        /// elements are not unique among different entities (they are reused as per-entity IDs).
        /// </summary>
        /// <param name="localName"></param>
        /// <param name="context"></param>
        /// <returns>
        ///   <c>true</c> if [is XMI child element] [the specified local name]; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // Only ProductionSnapshotBinary is an embedded child. Its ids are per-entity and may
            // repeat across snapshots, so they must not be treated as unique.
            var result = false;
            switch (localName)
            {
                case "ProductionSnapshotBinary":
                    result = true;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Checks the equality on attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="attributes">The attributes.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override bool CheckEqualityOnAttributes(ProductionSnapshot entity, System.Collections.Generic.Dictionary<String, String> attributes, ImportContext context)
        {
            // The check returns false at the first differing attribute, so the order of these
            // blocks only changes which field is read first, not the result.
            var attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("IsFullExport", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("IsFullExport"))
                {
                    // The file value is parsed the same way as in UpdateAttributes. A stored null
                    // compares as unequal to any parsed true or false, and a malformed value
                    // throws instead of returning false.
                    if (entity.IsFullExport != XmlConvert.ToBoolean(attributes["IsFullExport"])) return false;
                }
                else if (entity.IsFullExport != null) return false;
            }
            if (ExecuteAttributeMerge("SystemExport", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("SystemExport"))
                {
                    // This is an ordinal string comparison, so values that differ only in case
                    // count as different and trigger an update.
                    if (entity.SystemExport != attributes["SystemExport"]) return false;
                }
                else if (entity.SystemExport != null) return false;
            }
            if (ExecuteAttributeMerge("WixServerInstallerFile", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("WixServerInstallerFile"))
                {
                    if (entity.WixServerInstallerFile != attributes["WixServerInstallerFile"]) return false;
                }
                else if (entity.WixServerInstallerFile != null) return false;
            }
            if (ExecuteAttributeMerge("WixServerPatchFile", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("WixServerPatchFile"))
                {
                    if (entity.WixServerPatchFile != attributes["WixServerPatchFile"]) return false;
                }
                else if (entity.WixServerPatchFile != null) return false;
            }
            if (ExecuteAttributeMerge("WixClientInstallerFile", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("WixClientInstallerFile"))
                {
                    if (entity.WixClientInstallerFile != attributes["WixClientInstallerFile"]) return false;
                }
                else if (entity.WixClientInstallerFile != null) return false;
            }
            if (ExecuteAttributeMerge("WixClientPatchFile", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("WixClientPatchFile"))
                {
                    if (entity.WixClientPatchFile != attributes["WixClientPatchFile"]) return false;
                }
                else if (entity.WixClientPatchFile != null) return false;
            }
            if (ExecuteAttributeMerge("ComponentImage", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ComponentImage"))
                {
                    if (entity.ComponentImage != attributes["ComponentImage"]) return false;
                }
                else if (entity.ComponentImage != null) return false;
            }
            if (ExecuteAttributeMerge("TemplateImage", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("TemplateImage"))
                {
                    if (entity.TemplateImage != attributes["TemplateImage"]) return false;
                }
                else if (entity.TemplateImage != null) return false;
            }
            if (ExecuteAttributeMerge("WixWebClientInstallerFile", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("WixWebClientInstallerFile"))
                {
                    if (entity.WixWebClientInstallerFile != attributes["WixWebClientInstallerFile"]) return false;
                }
                else if (entity.WixWebClientInstallerFile != null) return false;
            }
            if (ExecuteAttributeMerge("WixWebClientPatchFile", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("WixWebClientPatchFile"))
                {
                    if (entity.WixWebClientPatchFile != attributes["WixWebClientPatchFile"]) return false;
                }
                else if (entity.WixWebClientPatchFile != null) return false;
            }

            return true;
        }

        /// <summary>
        /// Checks the equality on references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="references">The references.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override ComparisionState CheckEqualityOnReferences(ProductionSnapshot entity, System.Collections.Generic.Dictionary<String, String> references, ImportContext context)
        {
            if (references.ContainsKey("Update"))
            {
                // A present "Update" key with no linked Update is a difference even when the key's
                // value is null. The null-value case skips the id comparison below, so only the
                // presence of a link is checked.
                if (entity.Update == null) return ComparisionState.DIFFERENT;
                var updateOldId = references["Update"];
                if (updateOldId != null)
                {
                    var referenceUpdate = context.UpdateImportInstance.QueryNewEntityForOldId(updateOldId, context);
                    // An Update reference that cannot be resolved yet gives REQUIRED_DATA_MISSING,
                    // not DIFFERENT. The caller can then tell unimported data apart from a real
                    // mismatch.
                    if (referenceUpdate == null) return ComparisionState.REQUIRED_DATA_MISSING;
                    // Entities are compared by Id, not by reference. The stored Update and the one
                    // resolved from the old id may be separate instances of the same row.
                    if (entity.Update.Id != referenceUpdate.Id) return ComparisionState.DIFFERENT;
                }
            }
            else if (entity.Update != null) return ComparisionState.DIFFERENT;
            if (references.ContainsKey("Patch"))
            {
                // A present "Patch" key with no linked Patch is a difference even when the key's
                // value is null.
                if (entity.Patch == null) return ComparisionState.DIFFERENT;
                var patchOldId = references["Patch"];
                if (patchOldId != null)
                {
                    var referencePatch = context.PatchImportInstance.QueryNewEntityForOldId(patchOldId, context);
                    // An unresolved Patch id reports REQUIRED_DATA_MISSING, as with Update.
                    if (referencePatch == null) return ComparisionState.REQUIRED_DATA_MISSING;
                    if (entity.Patch.Id != referencePatch.Id) return ComparisionState.DIFFERENT;
                }
            }
            else if (entity.Patch != null) return ComparisionState.DIFFERENT;

            return ComparisionState.EQUAL;
        }

        /// <summary>
        /// Performs a preliminary comparison on the file stream of an entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        /// Returns the comparision state
        /// </returns>
        public override ComparisionState PerformPreliminaryFileStreamCheck(ProductionSnapshot entity, XmlReader reader, ImportContext context)
        {
            // File streams are not checked for this entity, so a preliminary check always reports
            // EQUAL.
            return ComparisionState.EQUAL;
        }

        /// <summary>
        /// Checks the equality on file streams.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="fileStreamColumnName">Name of the file stream column.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override bool CheckEqualityOnFileStreams(ProductionSnapshot entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            // No file stream is compared, so this check never reports a difference.
            return true;
        }

        /// <summary>
        /// Gets the attributes as name-value collection which should be compared/updated during
        /// the import.
        /// </summary>
        /// <param name="xmlAttributes">The XML attributes.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override System.Collections.Generic.Dictionary<String, String> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Only the ten known attributes are copied, and any other XML attribute is dropped. A
            // key that is absent in the XML is also absent here, which the update and equality
            // checks treat as null.
            var attributes = new Dictionary<string, string>();
            if (xmlAttributes.ContainsKey("IsFullExport"))
            {
                attributes.Add("IsFullExport", xmlAttributes["IsFullExport"]);
            }
            if (xmlAttributes.ContainsKey("SystemExport"))
            {
                attributes.Add("SystemExport", xmlAttributes["SystemExport"]);
            }
            if (xmlAttributes.ContainsKey("WixServerInstallerFile"))
            {
                attributes.Add("WixServerInstallerFile", xmlAttributes["WixServerInstallerFile"]);
            }
            if (xmlAttributes.ContainsKey("WixServerPatchFile"))
            {
                attributes.Add("WixServerPatchFile", xmlAttributes["WixServerPatchFile"]);
            }
            if (xmlAttributes.ContainsKey("WixClientInstallerFile"))
            {
                attributes.Add("WixClientInstallerFile", xmlAttributes["WixClientInstallerFile"]);
            }
            if (xmlAttributes.ContainsKey("WixClientPatchFile"))
            {
                attributes.Add("WixClientPatchFile", xmlAttributes["WixClientPatchFile"]);
            }
            if (xmlAttributes.ContainsKey("ComponentImage"))
            {
                attributes.Add("ComponentImage", xmlAttributes["ComponentImage"]);
            }
            if (xmlAttributes.ContainsKey("TemplateImage"))
            {
                attributes.Add("TemplateImage", xmlAttributes["TemplateImage"]);
            }
            if (xmlAttributes.ContainsKey("WixWebClientInstallerFile"))
            {
                attributes.Add("WixWebClientInstallerFile", xmlAttributes["WixWebClientInstallerFile"]);
            }
            if (xmlAttributes.ContainsKey("WixWebClientPatchFile"))
            {
                attributes.Add("WixWebClientPatchFile", xmlAttributes["WixWebClientPatchFile"]);
            }
            return attributes;
        }

        /// <summary>
        /// Gets the references. Use this method to advise all references that have to be considered
        /// during the comparison or update process.
        /// 
        /// Expected format: Key: reference name; Value: reference id
        /// </summary>
        /// <param name="xmlReferences">The XML references.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // Only the Update and Patch references pass through. A null value is kept, so the key
            // still shows the reference as present.
            var references = new Dictionary<string, string>();
            if (xmlReferences.ContainsKey("Update"))
            {
                references.Add("Update", xmlReferences["Update"]);
            }
            if (xmlReferences.ContainsKey("Patch"))
            {
                references.Add("Patch", xmlReferences["Patch"]);
            }
            return references;
        }

        /// <summary>
        /// Reads the child entity data and adds them to the import information.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The context.</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // Only the single binary child is registered, which matches
            // GetSingleChildCollectionNames.
            ReadProductionSnapshotBinaryChild(entityIdentifier, context); 
        }

        /// <summary>
        /// Removes the children.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The context.</param>
        /// <param name="replicationPoint">The replication point.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            // Existing binary children are removed through the same collection name used for
            // reading and merging them.
            this.RemoveChildrenFromCollection("ProductionSnapshotBinary", entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Tries to get the value. The value type must be in line with the database types
        /// available for the column, i.e. you must not return a string if the column type
        /// requires an integer.
        /// </summary>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="attributeValue">The XML attribute.</param>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>
        ///   <c>true</c> if [try get value] [the specified name]; otherwise, <c>false</c>.
        /// </returns>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // value stays null when false is returned for an unknown attribute name.
            value = null;

            if (attributeName == "IsFullExport")
            {
                // This parses the same way as UpdateAttributes, so the value has the bool type
                // that the column expects. A malformed value throws here as well.
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "SystemExport")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "WixServerInstallerFile")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "WixServerPatchFile")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "WixClientInstallerFile")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "WixClientPatchFile")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "ComponentImage")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "TemplateImage")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "WixWebClientInstallerFile")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "WixWebClientPatchFile")
            {
                value = attributeValue;
                return true;
            }

            // Names outside the ten known attributes are not mapped to a database value.
            return false;
        }

        /// <summary>
        /// Gets the name of the references.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // These names must match the keys read in GetReferences, UpdateReferences and
            // CheckEqualityOnReferences.
            yield return "Update";
            yield return "Patch";
        }

        /// <summary>
        /// Gets the name of the attributes.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // This list must match the keys handled in GetAttributes, UpdateAttributes,
            // CheckEqualityOnAttributes and TryGetValue. A name missing from any one of them is
            // skipped silently there.
            yield return "IsFullExport";
            yield return "SystemExport";
            yield return "WixServerInstallerFile";
            yield return "WixServerPatchFile";
            yield return "WixClientInstallerFile";
            yield return "WixClientPatchFile";
            yield return "ComponentImage";
            yield return "TemplateImage";
            yield return "WixWebClientInstallerFile";
            yield return "WixWebClientPatchFile";
        }

        /// <summary>
        /// Gets the collection name of all single child navigation properties.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // This name must match the child name used in MergeChildElement, RemoveChildren and
            // ReadProductionSnapshotBinaryChild.
            yield return "ProductionSnapshotBinary";
        }

        /// <summary>
        /// Used during the import process: Resets relevant properties after reading the XMI, so
        /// that the import process is sure that everything is cleanly reset.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        public override void ResetRequiredReferences(ProductionSnapshot entity, ImportContext context)
        {
        }

        /// <summary>
        /// Ensures Single Attributes exists.
        /// </summary>
        /// <param name="attributes">The attributes.</param>
        /// <param name="context">The context.</param>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        /// <summary>
        /// Reads the production snapshot binary child.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The context.</param>
        private void ReadProductionSnapshotBinaryChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
			// The snapshot is loaded by id, so it must already exist in the repository. A failed
			// load would make the property access throw.
			var productionSnapshotBinary = EntityManager.Load<ProductionSnapshot>(entityIdentifier.Id, context).ProductionSnapshotBinary;
	        // A snapshot with no binary adds no child entry. The existing binary is registered
	        // with its identifiers so that an incoming binary can be matched against it.
	        if(productionSnapshotBinary != null) context.ImportInformation.AddChildEntity(entityIdentifier, "ProductionSnapshotBinary", 
                new EntityImportIdentifier(productionSnapshotBinary.GetType(), (EntityManager.GetIdentifier(productionSnapshotBinary, context)), context.ProductionSnapshotBinaryImportInstance.GetUuid(productionSnapshotBinary, context), context.ProductionSnapshotBinaryImportInstance.GetOuid(productionSnapshotBinary, context), context.ProductionSnapshotBinaryImportInstance.GetCuid(productionSnapshotBinary, context), context.ProductionSnapshotBinaryImportInstance.GetDevianceEntityIdentifier(productionSnapshotBinary, context)));
        }

        #endregion
    }
}
