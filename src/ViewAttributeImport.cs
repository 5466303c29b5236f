using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Imports/Exports objects of type ViewAttribute.
    /// </summary>
    public
    class ViewAttributeImport : EntityImportBase<ViewAttribute, ImportContext>
    {
        /// <summary>
        /// Updates the given entity's required references.
        /// </summary>
        /// <param name="entity">The entity to update.</param>
        /// <param name="entityId">The entity id.</param>
        /// <param name="oldId">The old entity id.</param>
        /// <param name="parentEntity">The entity's parent entity.</param>
        /// <param name="parentChildPropertyName">The name of the property in the entity's parent that identifies the entity.</param>
        /// <param name="references">A list of references with values.</param>
        /// <param name="xmlReader">The Xml reader that is reading in the xml data. The reader must be positioned
        /// on the entity's StartElement node.</param>
        /// <param name="elementImportMode">The current import level.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The state of the required references.</returns>
        public override RequiredReferencesState UpdateRequiredReferences(ViewAttribute entity,
                                                                         object entityId,
                                                                         string oldId,
                                                                         EntityIdentifier parentEntity,
                                                                         string parentChildPropertyName,
                                                                         Dictionary<string, string> references,
                                                                         XmlReader xmlReader,
                                                                         ElementImportMode elementImportMode,
                                                                         ImportContext context)
        {
            // ViewAttribute has no required reference, so it is never delayed; ViewTypePath is
            // resolved later in UpdateReferences.
            return RequiredReferencesState.Complete;
        }

        /// <summary>
        /// Updates the given entity's attributes with the given attribute values.
        /// </summary>
        /// <param name="entity">The entity whose attributes should be updated.</param>
        /// <param name="attributes">The attributes values.</param>
        /// <param name="context">The import context.</param>
        public override void UpdateAttributes(ViewAttribute entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Attributes in this set are left as they are here and are also skipped by
            // CheckEqualityOnAttributes; both methods must use the same set.
            var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            #region Name

            if (ExecuteAttributeMerge("Name", attributesToIgnore))
            {
                if (attributes.ContainsKey("Name"))
                {
                    entity.Name = attributes["Name"];
                }
                else
                {
                    // A missing Name becomes an empty string, not null, which matches the default
                    // used in GetAttributes and CheckEqualityOnAttributes.
                    entity.Name = string.Empty;
                }
            }
            #endregion

            #region Type

            if (ExecuteAttributeMerge("Type", attributesToIgnore))
            {
                if (attributes.ContainsKey("Type"))
                {
                    entity.Type = attributes["Type"];
                }
                else
                {
                    entity.Type = string.Empty;
                }
            }
            #endregion

            #region AttributeUuid

            if (ExecuteAttributeMerge("AttributeUuid", attributesToIgnore))
            {
                if (attributes.ContainsKey("AttributeUuid"))
                {
                    // A malformed GUID throws FormatException, which aborts the update of this
                    // entity.
                    entity.AttributeUuid = XmlConvert.ToGuid(attributes["AttributeUuid"]);
                }
                else
                {
                    entity.AttributeUuid = Guid.Empty;
                }
            }
            #endregion

            #region IsProfileRelevant

            if (ExecuteAttributeMerge("IsProfileRelevant", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsProfileRelevant"))
                {
                    // XmlConvert accepts only "true", "false", "1" and "0"; any other value,
                    // including "True", throws.
                    entity.IsProfileRelevant = XmlConvert.ToBoolean(attributes["IsProfileRelevant"]);
                }
                else
                {
                    // A missing flag resets it to false instead of keeping the stored value.
                    entity.IsProfileRelevant = false;
                }
            }
            #endregion

        }

        /// <summary>
        /// Reads current external file references and saves them temporarily in the export import process.
        /// </summary>
        /// <param name="entity">The entity to check.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">The import context.</param>
        public override void ReadFileStreamReference(ViewAttribute entity, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Updates the given entity's file stream.
        /// </summary>
        /// <param name="entity">The entity whose file stream shall be updated.</param>
        /// <param name="fileStreamColumnName">The name of the file stream column, which shall be updated.</param>
        /// <param name="reader">The reader to access the file stream content.</param>
        /// <param name="context">The import context.</param>
        public override void UpdateFileStream(ViewAttribute entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Updates the given entity's references with the given reference values.
        /// </summary>
        /// <param name="entity">The entity whose references should be updated.</param>
        /// <param name="oldId">The entity's old id.</param>
        /// <param name="references">The reference values.</param>
        /// <param name="removeReferences">true if the references should only be removed, false otherwise.</param>
        /// <param name="context">The import context.</param>
        public override void UpdateReferences(ViewAttribute entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            //Reference: ViewTypePath
            if (references.ContainsKey("ViewTypePath"))
            {
                var reference = references["ViewTypePath"];
                // A key with a null value leaves ViewTypePath unchanged, even when
                // removeReferences is set.
                if (reference != null)
                {
                    var target = context.ViewTypePathImportInstance.QueryNewEntityForOldId(reference, context);
                    if (target != null)
                    {
                        entity.ViewTypePath = target;
                    }
                    else
                    {
                        // An unresolved target is recorded against this entity and old id so it
                        // can be set once the target is imported; the current ViewTypePath stays
                        // meanwhile.
                        context.AddMissingReferenceAttribute(reference, entity, oldId, "ViewTypePath");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.ViewTypePath = null;
            }

        }

        /// <summary>
        /// Reads next child element and merges it.
        /// </summary>
        /// <returns>The merge state of the child.</returns>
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
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Skip;
            }

            var typeName = GetEntityTypeName(xmlReader);
            if (typeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }
            // ViewAttribute has no child collections; every child in the entities namespace that
            // has a type name is skipped.
            return ChildMergeState.Skip;
        }

        /// <summary>
        /// Sets the given parent to the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="parent">The parent to set.</param>
        /// <param name="parentChildPropertyName">The name of the property in the (new) parent that references the entity.</param>
        /// <param name="context">The import context.</param>
        public override void SetParent(ViewAttribute entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // The parent is attached only for this exact type and property pair; any other
            // combination leaves ViewType unchanged.
            if (parent is ViewType && parentChildPropertyName == "ViewAttributes")
            {
                entity.ViewType = (ViewType)parent;
            }
        }

        /// <summary>
        /// Determines whether the given entity can be imported using unique identifiers.
        /// </summary>
        /// <param name="context">The import context.</param>
        /// <returns>A boolean value.</returns>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return false;
        }

        /// <summary>
        /// Sets a specific uuid on the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="uuid">The uuid that the entity should receive.</param>
        /// <param name="context">The import context.</param>
        public override void SetUuid(ViewAttribute entity, string uuid, ImportContext context)
        {
        }

        /// <summary>
        /// Gets the uuid of the given entity.
        /// </summary>
        /// <param name="entity">The entity whose uuid shall be determined.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The entity uuid.</returns>
        public override string GetUuid(ViewAttribute entity, ImportContext context)
        {
            return null;
        }

        /// <summary>
        /// Sets a specific orig uuid on the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="ouid">The ouid that the entity should receive.</param>
        /// <param name="context">The import context.</param>
        public override void SetOuid(ViewAttribute entity, string ouid, ImportContext context)
        {
        }

        /// <summary>
        /// Gets the orig uuid of the given entity.
        /// </summary>
        /// <param name="entity">The entity whose orig uuid shall be determined.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The entity uuid.</returns>
        public override string GetOuid(ViewAttribute entity, ImportContext context)
        {
            return null;
        }

        /// <summary>
        /// Sets a specific concurrency uuid on the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="cuid">The cuid that the entity should receive.</param>
        /// <param name="context">The import context.</param>
        public override void SetCuid(ViewAttribute entity, string cuid, ImportContext context)
        {
        }

        /// <summary>
        /// Gets the concurrency uuid of the given entity.
        /// </summary>
        /// <param name="entity">The entity whose concurrency shall be determined.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The entity uuid.</returns>
        public override string GetCuid(ViewAttribute entity, ImportContext context)
        {
            return null;
        }

        /// <summary>
        /// Sets the isStub flag on the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="value">The isStub value that should be set.</param>
        /// <param name="context">The import context.</param>
        public override void SetIsStub(ViewAttribute entity, bool value, ImportContext context)
        {
        }

        /// <summary>
        /// Determines whether the given child element name corresponds to an entity whose type is inherited from this type.
        /// </summary>
        /// <param name="localName">The local name.</param>
        /// <param name="context">The context.</param>
        /// <returns>A value indicating whether the name corresponds to a known entity type.</returns>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            var result = false;
            // Always false, consistent with MergeChildElement skipping every child.
            return result;
        }

        /// <summary>
        /// Calculates whether merge needs to be executed based on the selected merge mode and the imported content.
        /// Checks equality only on attributes (ignores references and file streams).
        /// </summary>
        /// <param name="entity">The entity to check.</param>
        /// <param name="attributes">The list of attributes.</param>
        /// <param name="context">The import context.</param>
        /// <returns>A boolean value.</returns>
        public override bool CheckEqualityOnAttributes(ViewAttribute entity, Dictionary<string, string> attributes, ImportContext context)
        {
            var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            #region Name

            if (ExecuteAttributeMerge("Name", attributesToIgnore))
            {
                if (attributes.ContainsKey("Name"))
                {
                    // A string comparison with ordinal and case-sensitive semantics; an entity
                    // holding null differs from a missing Name, which counts as an empty string.
                    if (entity.Name != attributes["Name"]) return false;
                }
                else
                {
                    if (entity.Name != string.Empty) return false;
                }
            }
            #endregion

            #region Type

            if (ExecuteAttributeMerge("Type", attributesToIgnore))
            {
                if (attributes.ContainsKey("Type"))
                {
                    if (entity.Type != attributes["Type"]) return false;
                }
                else
                {
                    if (entity.Type != string.Empty) return false;
                }
            }
            #endregion

            #region AttributeUuid

            if (ExecuteAttributeMerge("AttributeUuid", attributesToIgnore))
            {
                if (attributes.ContainsKey("AttributeUuid"))
                {
                    if (entity.AttributeUuid != XmlConvert.ToGuid(attributes["AttributeUuid"])) return false;
                }
                else
                {
                    if (entity.AttributeUuid != Guid.Empty) return false;
                }
            }
            #endregion

            #region IsProfileRelevant

            if (ExecuteAttributeMerge("IsProfileRelevant", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsProfileRelevant"))
                {
                    // An invalid boolean text throws here just as it does in UpdateAttributes.
                    if (entity.IsProfileRelevant != XmlConvert.ToBoolean(attributes["IsProfileRelevant"])) return false;
                }
                else
                {
                    if (entity.IsProfileRelevant != false) return false;
                }
            }
            #endregion

            return true;
        }

        /// <summary>
        /// Calculates whether merge needs to be executed based on the selected merge mode and the imported content.
        /// Checks equality only on references (ignores file streams).
        /// </summary>
        /// <param name="entity">The entity to check.</param>
        /// <param name="references">The list of references.</param>
        /// <param name="context">The import context.</param>
        public override ComparisionState CheckEqualityOnReferences(ViewAttribute entity, Dictionary<string, string> references, ImportContext context)
        {
            //Reference: ViewTypePath
            if (references.ContainsKey("ViewTypePath"))
            {
                // The file names a ViewTypePath but the entity has none, so they differ without a
                // lookup.
                if (entity.ViewTypePath == null)
                {
                    return ComparisionState.Different;
                }
                var oldId = references["ViewTypePath"];
                // A key with a null value skips the comparison and falls through to Same,
                // consistent with UpdateReferences leaving it unchanged.
                if (oldId != null)
                {
                    var targetEntity = context.ViewTypePathImportInstance.QueryNewEntityForOldId(oldId, context);
                    if (targetEntity == null)
                    {
                        // The target is not imported yet, so equality cannot be decided; the
                        // caller gets Unresolved instead of Different.
                        return ComparisionState.Unresolved;
                    }
                    else if(entity.ViewTypePath.Id != targetEntity.Id)
                    {
                        return ComparisionState.Different;
                    }
                }
            }
            else if (entity.ViewTypePath != null)
            {
                return ComparisionState.Different;
            }

            return ComparisionState.Same;
        }

        /// <summary>
        /// Calculates whether merge needs to be executed based on the selected merge mode and the imported content before other comparision methods are called.
        /// Can be used to avoid usage of stream wrappers, the possibility to check equality on complete streams is advised.
        /// </summary>
        /// <param name="entity">The entity to check.</param>
        /// <param name="reader">The xml reader which can be used to check the file stream.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The comparison state.</returns>
        public override ComparisionState PerformPreliminaryFileStreamCheck(ViewAttribute entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Same;
        }

        /// <summary>
        /// Calculates whether merge needs to be executed based on the selected merge mode and the imported content.
        /// Checks equality only on file streams.
        /// </summary>
        /// <param name="entity">The entity to check.</param>
        /// <param name="fileStreamColumnName">The name of the file stream to check when several are present.</param>
        /// <param name="reader">The xml reader which can be used to check the internal and external file stream content.</param>
        /// <param name="context">The import context.</param>
        /// <returns>A boolean value.</returns>
        public override bool CheckEqualityOnFileStreams(ViewAttribute entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Gets the attributes and their values of the given entity.
        /// </summary>
        /// <param name="xmlAttributes">The attributes of the entity as specified in the Xml file.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The list of attributes.</returns>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            var attributes = new Dictionary<string, string>();

            #region Name

            if (xmlAttributes.ContainsKey("Name"))
            {
                attributes.Add("Name", xmlAttributes["Name"]);
            }
            else
            {
                attributes.Add("Name", string.Empty);
            }
            #endregion

            #region Type

            if (xmlAttributes.ContainsKey("Type"))
            {
                attributes.Add("Type", xmlAttributes["Type"]);
            }
            else
            {
                attributes.Add("Type", string.Empty);
            }
            #endregion

            #region AttributeUuid

            if (xmlAttributes.ContainsKey("AttributeUuid"))
            {
                attributes.Add("AttributeUuid", xmlAttributes["AttributeUuid"]);
            }
            else
            {
                // Missing values are filled with their string defaults, so every attribute key is
                // always present and parses back with XmlConvert.
                attributes.Add("AttributeUuid", XmlConvert.ToString(Guid.Empty));
            }
            #endregion

            #region IsProfileRelevant

            if (xmlAttributes.ContainsKey("IsProfileRelevant"))
            {
                attributes.Add("IsProfileRelevant", xmlAttributes["IsProfileRelevant"]);
            }
            else
            {
                // XmlConvert.ToString(false) yields "false", which XmlConvert.ToBoolean accepts.
                attributes.Add("IsProfileRelevant", XmlConvert.ToString(false));
            }
            #endregion

            return attributes;
        }

        /// <summary>
        /// Gets all references and their values of the given entity.
        /// </summary>
        /// <param name="xmlReferences">The references of the entity as specified in the Xml file.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The list of references.</returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var references = new Dictionary<string, string>();
            if(xmlReferences.ContainsKey("ViewTypePath"))
            {
                references.Add("ViewTypePath", xmlReferences["ViewTypePath"]);
            }
            return references;
        }

        /// <summary>
        /// Reads the entity's child entities on export.
        /// </summary>
        /// <param name="entityIdentifier">EntityIdentifier of the entity for which child entities need to be fetched.</param>
        /// <param name="context">The export context.</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        /// <summary>
        /// Removes child entities from the entity's child collections.
        /// </summary>
        /// <param name="entityIdentifier">EntityIdentifier of the entity for which a specific child entity needs to be removed.</param>
        /// <param name="context">The export context.</param>
        /// <param name="replicationPoint">Replication point that has last been exported from the source system.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        /// <summary>
        /// Converts a given attribute value into its correct type.
        /// </summary>
        /// <param name="attributeName">The attribute name.</param>
        /// <param name="attributeValue">The string value that belongs to the attribute name.</param>
        /// <param name="context">The import context.</param>
        /// <param name="value">The object representation of the string value with the right type.</param>
        /// <returns>True, if the given attribute is handled in this method, false otherwise.</returns>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;

            if (attributeName == "Name")
            {
                // Name and Type are passed through as strings; null stays null here and gets no
                // empty-string default.
                value = attributeValue;
                return true;
            }
            if (attributeName == "Type")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "AttributeUuid")
            {
                value = XmlConvert.ToGuid(attributeValue);
                return true;
            }
            if (attributeName == "IsProfileRelevant")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets all reference names of the entity. Includes single references and collection references.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            yield return "ViewTypePath";
        }

        /// <summary>
        /// Gets all attribute names of the entity.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // The order and names must match the regions in UpdateAttributes, GetAttributes and
            // TryGetValue; an attribute named only here would not be converted.
            yield return "Name";
            yield return "Type";
            yield return "AttributeUuid";
            yield return "IsProfileRelevant";
        }

        /// <summary>
        /// Gets all single child collection names of the entity.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>{
            };
        }

        /// <summary>
        /// Resets required references of an entity if the target entity for the reference should have changed by diving into inheritance structure.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The import context.</param>
        public override void ResetRequiredReferences(ViewAttribute entity, ImportContext context)
        {
        }

        /// <summary>
        /// Ensures presence of attributes, like upgrading to new configuration item version.
        /// </summary>
        /// <param name="attributes">Current list of attributes.</param>
        /// <param name="context">The import context.</param>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);


        }
    }
}
