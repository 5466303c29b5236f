using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Imports/Exports objects of type CommandExtensionViewType.
    /// </summary>
    public
    class CommandExtensionViewTypeImport : EntityImportBase<CommandExtensionViewType, ImportContext>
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
        public override RequiredReferencesState UpdateRequiredReferences(CommandExtensionViewType entity,
                                                                         object entityId,
                                                                         string oldId,
                                                                         EntityIdentifier parentEntity,
                                                                         string parentChildPropertyName,
                                                                         Dictionary<string, string> references,
                                                                         XmlReader xmlReader,
                                                                         ElementImportMode elementImportMode,
                                                                         ImportContext context)
        {
            // ViewType stays null when the reference is absent, so the assignment below clears any
            // existing ViewType rather than keeping it.
            ViewType viewType = null;
            if(references.ContainsKey("ViewType"))
            {
                var reference = references["ViewType"];
                // If the reference is rejected, the method reports Complete without touching
                // entity.ViewType, so the entity keeps whatever ViewType it already had.
                if (!CheckReferenceIsValid(entity, entityId, oldId, reference, parentEntity, references, context))
                {
                    return RequiredReferencesState.Complete;
                }
                // The reference holds the old id from the file; it is mapped to the entity that
                // was created for that old id during this import.
                viewType = context.ViewTypeImportInstance.QueryNewEntityForOldId(reference, context);
                if(viewType == null)
                {
                    // The target has not been saved yet, so this entity is registered as waiting
                    // on that old id, with the reader position, so it can be imported again once
                    // the target exists.
                    context.AddDependentUnsavedEntity(reference, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    // Delayed returns before the assignment below, so the entity is left without a
                    // new ViewType until the dependency resolves.
                    return RequiredReferencesState.Delayed;
                }
                // Once the target resolves, any earlier deferral recorded for this pair is dropped
                // so the entity is not imported twice.
                context.RemoveDependentUnsavedEntityIfExists(reference, oldId, parentEntity, xmlReader);
            }

            // This runs both when the reference resolved and when it was absent; in the second
            // case ViewType becomes null.
            entity.ViewType = viewType;

            return RequiredReferencesState.Complete;
        }

        /// <summary>
        /// Updates the given entity's attributes with the given attribute values.
        /// </summary>
        /// <param name="entity">The entity whose attributes should be updated.</param>
        /// <param name="attributes">The attributes values.</param>
        /// <param name="context">The import context.</param>
        public override void UpdateAttributes(CommandExtensionViewType entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Attributes in this set are left as they are and are also skipped by
            // CheckEqualityOnAttributes, so both methods must use the same set.
            var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            #region CommandExtensionViewUuid

            if (ExecuteAttributeMerge("CommandExtensionViewUuid", attributesToIgnore))
            {
                if (attributes.ContainsKey("CommandExtensionViewUuid"))
                {
                    // XmlConvert.ToGuid throws a FormatException on text that is not a valid GUID,
                    // which aborts the update of this entity.
                    entity.CommandExtensionViewUuid = XmlConvert.ToGuid(attributes["CommandExtensionViewUuid"]);
                }
                else
                {
                    // A missing attribute resets the value to Guid.Empty instead of keeping the
                    // stored value; GetAttributes and CheckEqualityOnAttributes use the same
                    // default.
                    entity.CommandExtensionViewUuid = Guid.Empty;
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
        public override void ReadFileStreamReference(CommandExtensionViewType entity, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Updates the given entity's file stream.
        /// </summary>
        /// <param name="entity">The entity whose file stream shall be updated.</param>
        /// <param name="fileStreamColumnName">The name of the file stream column, which shall be updated.</param>
        /// <param name="reader">The reader to access the file stream content.</param>
        /// <param name="context">The import context.</param>
        public override void UpdateFileStream(CommandExtensionViewType entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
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
        public override void UpdateReferences(CommandExtensionViewType entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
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
            // Elements from any other XML namespace are not entity children and are skipped
            // without reading a type name.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Skip;
            }

            var typeName = GetEntityTypeName(xmlReader);
            if (typeName == null)
            {
                // Every child in the entities namespace must carry a type name; a missing one
                // stops the import instead of guessing a type.
                throw new ImportException("Child entity must provide a type name.");
            }
            EntityImportIdentifier childIdentifier = null;
            // CommandTypes is the only child collection of this type, matching IsXmiChildElement
            // and ReadChildEntities.
            if (xmlReader.LocalName == "CommandTypes")
            {
                // Outside Merge mode the whole collection is reconciled first, which may fill
                // childIdentifier with an existing child; in Merge mode childIdentifier stays
                // null.
                if (context.Configuration.ImportMode != ImportMode.Merge)
                {
                    MergeChildCollection(xmlReader,
                                         entityIdentifier,
                                         "CommandTypes",
                                         typeName,
                                         xmiId,
                                         uuid,
                                         ouid,
                                         cuid,
                                         context,
                                         parentImportMode,
                                         ref childIdentifier);
                }

                // The element's local name is passed as the parent's property name, so it is
                // always "CommandTypes" here.
                return MergeOrCreateEntity(xmlReader,
                                           typeName,
                                           entityIdentifier,
                                           xmlReader.LocalName,
                                           childIdentifier,
                                           context,
                                           parentImportMode);
            }
            return ChildMergeState.Skip;
        }

        /// <summary>
        /// Sets the given parent to the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="parent">The parent to set.</param>
        /// <param name="parentChildPropertyName">The name of the property in the (new) parent that references the entity.</param>
        /// <param name="context">The import context.</param>
        public override void SetParent(CommandExtensionViewType entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // The parent is attached only for this exact type and property pair; any other
            // combination leaves Component unchanged.
            if (parent is Component && parentChildPropertyName == "CommandExtensionViewTypes")
            {
                entity.Component = (Component)parent;
            }
        }

        /// <summary>
        /// Determines whether the given entity can be imported using unique identifiers.
        /// </summary>
        /// <param name="context">The import context.</param>
        /// <returns>A boolean value.</returns>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // With false, the uuid, ouid and cuid accessors below are no-ops or return null, so
            // children are matched by other means.
            return false;
        }

        /// <summary>
        /// Sets a specific uuid on the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="uuid">The uuid that the entity should receive.</param>
        /// <param name="context">The import context.</param>
        public override void SetUuid(CommandExtensionViewType entity, string uuid, ImportContext context)
        {
        }

        /// <summary>
        /// Gets the uuid of the given entity.
        /// </summary>
        /// <param name="entity">The entity whose uuid shall be determined.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The entity uuid.</returns>
        public override string GetUuid(CommandExtensionViewType entity, ImportContext context)
        {
            return null;
        }

        /// <summary>
        /// Sets a specific orig uuid on the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="ouid">The ouid that the entity should receive.</param>
        /// <param name="context">The import context.</param>
        public override void SetOuid(CommandExtensionViewType entity, string ouid, ImportContext context)
        {
        }

        /// <summary>
        /// Gets the orig uuid of the given entity.
        /// </summary>
        /// <param name="entity">The entity whose orig uuid shall be determined.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The entity uuid.</returns>
        public override string GetOuid(CommandExtensionViewType entity, ImportContext context)
        {
            return null;
        }

        /// <summary>
        /// Sets a specific concurrency uuid on the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="cuid">The cuid that the entity should receive.</param>
        /// <param name="context">The import context.</param>
        public override void SetCuid(CommandExtensionViewType entity, string cuid, ImportContext context)
        {
        }

        /// <summary>
        /// Gets the concurrency uuid of the given entity.
        /// </summary>
        /// <param name="entity">The entity whose concurrency shall be determined.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The entity uuid.</returns>
        public override string GetCuid(CommandExtensionViewType entity, ImportContext context)
        {
            return null;
        }

        /// <summary>
        /// Sets the isStub flag on the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="value">The isStub value that should be set.</param>
        /// <param name="context">The import context.</param>
        public override void SetIsStub(CommandExtensionViewType entity, bool value, ImportContext context)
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
            // Must list the same names that MergeChildElement handles, or child elements would be
            // treated as unknown.
            if (localName == "CommandTypes")
            {
                result = true;
            }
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
        public override bool CheckEqualityOnAttributes(CommandExtensionViewType entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Uses the same ignore set as UpdateAttributes, so an attribute that would not be
            // written is also not compared.
            var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            #region CommandExtensionViewUuid

            if (ExecuteAttributeMerge("CommandExtensionViewUuid", attributesToIgnore))
            {
                if (attributes.ContainsKey("CommandExtensionViewUuid"))
                {
                    // A malformed GUID in the file throws here just as it does in
                    // UpdateAttributes.
                    if (entity.CommandExtensionViewUuid != XmlConvert.ToGuid(attributes["CommandExtensionViewUuid"])) return false;
                }
                else
                {
                    // A missing attribute counts as Guid.Empty, so an entity holding Guid.Empty
                    // compares as equal to a file that omits the attribute.
                    if (entity.CommandExtensionViewUuid != Guid.Empty) return false;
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
        public override ComparisionState CheckEqualityOnReferences(CommandExtensionViewType entity, Dictionary<string, string> references, ImportContext context)
        {
            //Reference: ViewType
            if (references.ContainsKey("ViewType"))
            {
                // The file names a ViewType but the entity has none, so they differ without a
                // lookup.
                if (entity.ViewType == null)
                {
                    return ComparisionState.Different;
                }
                var oldId = references["ViewType"];
                // A key with a null value skips the id comparison and falls through to Same.
                if (oldId != null)
                {
                    var targetEntity = context.ViewTypeImportInstance.QueryNewEntityForOldId(oldId, context);
                    if (targetEntity == null)
                    {
                        // The target is not imported yet, so equality cannot be decided; the
                        // caller gets Unresolved instead of Different.
                        return ComparisionState.Unresolved;
                    }
                    else if(entity.ViewType.Id != targetEntity.Id)
                    {
                        return ComparisionState.Different;
                    }
                }
            }
            else if (entity.ViewType != null)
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
        public override ComparisionState PerformPreliminaryFileStreamCheck(CommandExtensionViewType entity, XmlReader reader, ImportContext context)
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
        public override bool CheckEqualityOnFileStreams(CommandExtensionViewType entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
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

            #region CommandExtensionViewUuid

            if (xmlAttributes.ContainsKey("CommandExtensionViewUuid"))
            {
                attributes.Add("CommandExtensionViewUuid", xmlAttributes["CommandExtensionViewUuid"]);
            }
            else
            {
                // A missing attribute is filled in with the string form of Guid.Empty, so callers
                // always get a key that parses back with XmlConvert.ToGuid.
                attributes.Add("CommandExtensionViewUuid", XmlConvert.ToString(Guid.Empty));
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
            // Unlike attributes, a missing reference gets no key at all; later steps treat the
            // absent key as "no ViewType".
            if(xmlReferences.ContainsKey("ViewType"))
            {
                references.Add("ViewType", xmlReferences["ViewType"]);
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
            // Read CommandTypes child collection
            ReadCommandTypesChild(entityIdentifier, context);
        }

        /// <summary>
        /// Removes child entities from the entity's child collections.
        /// </summary>
        /// <param name="entityIdentifier">EntityIdentifier of the entity for which a specific child entity needs to be removed.</param>
        /// <param name="context">The export context.</param>
        /// <param name="replicationPoint">Replication point that has last been exported from the source system.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            // Remove CommandTypes child objects
            RemoveChildrenFromCollection("CommandTypes", entityIdentifier, context, replicationPoint);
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

            if (attributeName == "CommandExtensionViewUuid")
            {
                // Throws FormatException on text that is not a GUID; an empty value does not
                // become Guid.Empty here.
                value = XmlConvert.ToGuid(attributeValue);
                return true;
            }
            // False tells the caller this importer does not handle the name, so the caller must
            // convert it elsewhere.
            return false;
        }

        /// <summary>
        /// Gets all reference names of the entity. Includes single references and collection references.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            yield return "ViewType";
        }

        /// <summary>
        /// Gets all attribute names of the entity.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "CommandExtensionViewUuid";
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
        public override void ResetRequiredReferences(CommandExtensionViewType entity, ImportContext context)
        {
            // Clearing ViewType forces UpdateRequiredReferences to resolve it again on the next
            // pass.
            entity.ViewType = null;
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

        /// <summary>
        /// Reads CommandTypes child entities.
        /// </summary>
        private void ReadCommandTypesChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // Loads the persisted entity to list its current children, so the identifier must
            // refer to a saved row.
            var entityInstance = EntityManager.Load<CommandExtensionViewType>(entityIdentifier.Id,
                                                                              context);
            // The filter "where true" keeps every item; the typed range variable casts each item
            // to ViewCommandType and throws on any other type.
            var childCollection = from ViewCommandType childEntityInstance in entityInstance.CommandTypes
                                  where true 
                                  select childEntityInstance;
            foreach (var childEntity in childCollection)
            {
                // Each child is recorded with its runtime type and its ViewCommandType
                // identifiers, so RemoveChildren can later find the children that were not in the
                // file.
                context.ImportInformation.AddChildEntity(
                    entityIdentifier,
                    "CommandTypes",
                    new EntityImportIdentifier(childEntity.GetType(),
                                                EntityManager.GetIdentifier(childEntity, context),
                                                context.ViewCommandTypeImportInstance.GetUuid(childEntity, context),
                                                context.ViewCommandTypeImportInstance.GetOuid(childEntity, context),
                                                context.ViewCommandTypeImportInstance.GetCuid(childEntity, context),
                                                context.ViewCommandTypeImportInstance.GetDevianceEntityIdentifier(childEntity, context)));
            }
        }
    }
}
