using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// This class offers a method to import a object
    /// <see cref="ConfigurableAiAssistantUserPrompts"/> from a XMI file.
    /// </summary>
    public class ConfigurableAiAssistantUserPromptsImport : EntityImportBase<ConfigurableAiAssistantUserPrompts, ImportContext>

    {

        #region Overriden Methods from EntityImportBase

        /// <summary>
        /// Updates the required references of an entity by retrieving the Ids from the
        /// references list and querying the entities from the stored entities.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityId">The entity identifier.</param>
        /// <param name="oldId">The old identifier.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="parentChildPropertyName">Name of the parent child property.</param>
        /// <param name="references">The references.</param>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="elementImportMode">The element import mode.</param>
        /// <param name="context">The import context.</param>
        /// <returns>
        /// A value of the <see cref="RequiredReferencesState"/> enum specifying whether the method call succeeded.
        /// </returns>
        public override RequiredReferencesState UpdateRequiredReferences(
            ConfigurableAiAssistantUserPrompts entity,
            object entityId,
            string oldId,
            EntityIdentifier parentEntity,
            string parentChildPropertyName,
            Dictionary<string, string> references,
            XmlReader xmlReader,
            ElementImportMode elementImportMode,
            ImportContext context)
        {
            // If the reference is absent, the assistant stays null and is cleared on the entity
            // below.
            ConfigurableAiAssistant assistant = null;
            if (references.ContainsKey("ConfigurableAiAssistant"))
            {
                string configurableAiAssistantId = references["ConfigurableAiAssistant"];
                // When the reference is not valid, Success is returned at once and the entity is
                // left unchanged instead of blocking the import.
                if (!CheckReferenceIsValid(entity, entityId, oldId, configurableAiAssistantId, parentEntity, references, context))
                {
                    return RequiredReferencesState.Success;
                }

                // Maps the id from the file to the entity that was already imported; null means
                // the assistant is not imported yet.
                assistant = context.ConfigurableAiAssistantImportInstance.QueryNewEntityForOldId(configurableAiAssistantId, context);
                if (assistant == null)
                {
                    // Registers this entity as waiting on the assistant so it is resolved again
                    // once the assistant exists; Unknown defers it.
                    context.AddDependentUnsavedEntity(configurableAiAssistantId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.Unknown;
                }

                // Once the reference resolves, any earlier waiting entry is removed so it is not
                // processed twice.
                context.RemoveDependentUnsavedEntityIfExists(configurableAiAssistantId, oldId, parentEntity, xmlReader);
            }
            entity.ConfigurableAiAssistant = assistant;
            return RequiredReferencesState.Success;
        }

        /// <summary>
        /// Updates the required value attributes. Note that values with default values are potentially
        /// not contained in the dictionary due to performance considerations.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="attributes">The attributes.</param>
        /// <param name="context">The context.</param>
        public override void UpdateAttributes(ConfigurableAiAssistantUserPrompts entity, Dictionary<string, string> attributes, ImportContext context)
        {
        }

        /// <summary>
        /// Reads a reference to a FileStremColumn. If the Value is null, no filestream data will be imported,
        /// the filestream will be deleted, if so.
        /// The importReference is the NewUuid of the file store column (message store) that shall de imported.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">The import context.</param>
        public override void ReadFileStreamReference(ConfigurableAiAssistantUserPrompts entity, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Updates the file stream. Only is called when the XML did contain the appropriate column.
        /// This is because no filestream data is provided, if there is no filestream in the actual
        /// file system.
        /// Extracts the file stream data of the current file stream column from the xml reader
        /// and imports the file stream for the entity.
        /// When the xml file does not contain a file stream reference, no filestream or file stream data
        /// needs to be handled by this method.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="fileStreamColumnName">The name of the file stream column.</param>
        /// <param name="reader">The xml reader.</param>
        /// <param name="context">The import context.</param>
        public override void UpdateFileStream(ConfigurableAiAssistantUserPrompts entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Updates the references. If the element is imported immediately, the some references might not be available.
        /// use the UpdateRequiredReferences(...) method to collect required objects.
        /// If the references are not required (like in aggregations), simply use the context.QueryNewEntityForOldId(...) method
        /// to retrieve the required entity from the already imported entities (all required references are imported prior
        /// returning this method).
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="oldId">The old Uuid.</param>
        /// <param name="references">ICollection of references, as the importReference (oldUuid) is stored within, a value
        /// has to be present for the property importReference-name.</param>
        /// <param name="removeReferences">Indicates whether to remove all references.</param>
        /// <param name="context">The context.</param>
        public override void UpdateReferences(ConfigurableAiAssistantUserPrompts entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {

        }

        /// <summary>
        /// Imports a child element that is not registered as a FileStreamColumnElement and not
        /// as a AttributeElement. A non-child-element would have lead to top-level or "root"-imported
        /// element. A child element can either be a sole property (part of an aggregation or composition)
        /// or an element of collection (this, replace the child element with the parent element) which
        /// is an element that is connected to this element.
        /// </summary>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="entityIdentifier">The parent entity identifier.</param>
        /// <param name="xmiId">The xmi id.</param>
        /// <param name="uuid">The Uuid.</param>
        /// <param name="ouid">The Ouid.</param>
        /// <param name="cuid">The Cuid.</param>
        /// <param name="context">The import context.</param>
        /// <param name="parentImportMode">The parent import mode.</param>
        /// <returns></returns>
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
            // Elements from other namespaces are not handled by this importer.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.NoMatch;
            }

            string type = GetEntityTypeName(xmlReader);
            if (type == null)
            {
                // Without a type name the importer for the child cannot be chosen, so the import
                // is aborted.
                throw new ImportException("Child entity must provide a type name.");
            }

            EntityImportIdentifier mergeEntityIdentifier = null;
            // UserPrompts is the only child collection; it has to match IsXmiChildElement,
            // ReadChildEntities and RemoveChildren.
            if (xmlReader.LocalName == "UserPrompts")
            {
                // In Root mode no match against existing children is attempted, so
                // mergeEntityIdentifier stays null and a new child is created.
                if (context.Configuration.ImportMode != ImportMode.Root)
                {
                    // Looks for an existing child that matches by the given ids; when one is
                    // found, mergeEntityIdentifier is set and that child is merged instead of
                    // creating a new one.
                    MergeChildCollection(xmlReader, entityIdentifier, "UserPrompts", type, xmiId, uuid, ouid, cuid, context, parentImportMode, ref mergeEntityIdentifier);
                }
                return MergeOrCreateEntity(xmlReader, type, entityIdentifier, "UserPrompts", mergeEntityIdentifier, context, parentImportMode);
            }

            return ChildMergeState.NoMatch;
        }

        /// <summary>
        /// Sets the parent. 
        /// If the import mode is none, this method can be left unimplemented. However, if the import mode is
        /// root, one must implement this method. This method will be called for every entity in the xml document.
        /// Parent comparison is necessary if a single entity violates the correct assumption that it's XmiParent
        /// attribute corresponds to exactly one XmiId, which is not the case if there have been many elements that
        /// specified an Xmi id in the the Ixtevo.Objectif.xsd, because it is ensured that there are no duplicate
        /// Ids. If, however, a single entity element specifies a parent (with its XmiParent attribute) for which
        /// some element in the xsd refers to, everything would be fine. But if there are more then one candidates
        /// to refer to for example and an xsd ensures the XmiId uniqueness but not the uniqueness of a XmiParent
        /// attribute for a certain type, more then one element may specify the given Parent element, as long
        /// as the other entity element specifies the same parent with its XmiParent Attribute. In this case
        /// the correct Parent is specified in the Xmi.
        /// </summary>
        /// <param name="entity">The child element.</param>
        /// <param name="parent">The parent to fit in.</param>
        /// <param name="parentChildPropertyName">Name of the parent child property.</param>
        /// <param name="context">The import context.</param>
        public override void SetParent(ConfigurableAiAssistantUserPrompts entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // Only a ProjectUser parent through this property name sets the owner; any other
            // parent is ignored without error.
            if (parent is ProjectUser && parentChildPropertyName == "ConfigurableAiAssistantUserPrompts")
            {
                entity.ProjectUser = (ProjectUser)parent;
                return;
            }
        }

        /// <summary>
        /// Indicates whether this entity uses unique identifiers that require the import import mode
        /// to support this feature to work.
        /// It is required that also the overriding methods SetUuid, SetOuid, SetCuid exist, otherwise
        /// an exception is thrown.
        /// </summary>
        /// <param name="context">The import context.</param>
        /// <returns>A value indicating whether this entity uses unique identifiers.</returns>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // Returning true requires the SetUuid, SetOuid and SetCuid overrides below.
            return true;
        }

        /// <summary>
        /// Sets the Object identifier to the given entity.
        /// The implementation should be as simple as the following code:
        /// entity.Uuid = XmlConvert.ToGuid(uuid);
        /// The types of the identifiers can vary, depending the actually used classes.
        /// </summary>
        /// <param name="entity">Entity object to set the attribute at.</param>
        /// <param name="uuid">Uuid that is to be set to the entity.</param>
        /// <param name="context">The import context.</param>
        public override void SetUuid(ConfigurableAiAssistantUserPrompts entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws FormatException on a malformed value, which aborts the
            // import of this entity.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        /// <summary>
        /// Returns the Object identifier of the given entity.
        /// The implementation should be as simple as the following code:
        /// return entity.Uuid.ToXmlString();
        /// </summary>
        /// <param name="entity">Entity object to set the attribute at.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The Uuid of the given entity as string.</returns>
        public override string GetUuid(ConfigurableAiAssistantUserPrompts entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Sets the Origin identifier to the given entity.
        /// The implementation should be as simple as the following code:
        /// entity.Ouid = XmlConvert.ToGuid(ouid);
        /// The types of the identifiers can vary, depending the actually used classes.
        /// </summary>
        /// <param name="entity">Entity object to set the attribute at.</param>
        /// <param name="ouid">Ouid that is to be set to the entity.</param>
        /// <param name="context">The import context.</param>
        public override void SetOuid(ConfigurableAiAssistantUserPrompts entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        /// <summary>
        /// Returns the Origin identifier of the given entity.
        /// The implementation should be as simple as the following code:
        /// return entity.Ouid.ToXmlString();
        /// </summary>
        /// <param name="entity">Entity object to set the attribute at.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The Ouid of the given entity as string.</returns>
        public override string GetOuid(ConfigurableAiAssistantUserPrompts entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Sets the Copy identifier to the given entity.
        /// The implementation should be as simple as the following code:
        /// entity.Cuid = XmlConvert.ToGuid(cuid);
        /// The types of the identifiers can vary, depending the actually used classes.
        /// </summary>
        /// <param name="entity">Entity object to set the attribute at.</param>
        /// <param name="cuid">Cuid that is to be set to the entity.</param>
        /// <param name="context">The import context.</param>
        public override void SetCuid(ConfigurableAiAssistantUserPrompts entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        /// <summary>
        /// Returns the Copy identifier of the given entity.
        /// The implementation should be as simple as the following code:
        /// return entity.Cuid.ToXmlString();
        /// </summary>
        /// <param name="entity">Entity object to set the attribute at.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The Cuid of the given entity as string.</returns>
        public override string GetCuid(ConfigurableAiAssistantUserPrompts entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Sets the Stub of the entity.
        /// The implementation should be as simple as the following code:
        /// entity.Stub = value;
        /// </summary>
        /// <param name="entity">Entity object to set the value in.</param>
        /// <param name="value">Stub value.</param>
        /// <param name="context">The import context.</param>
        public override void SetIsStub(ConfigurableAiAssistantUserPrompts entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        /// <summary>
        /// Determines whether the specified element name is a child element.
        /// </summary>
        /// <param name="localName">Name of the element.</param>
        /// <param name="context">The import context.</param>
        /// <returns>
        ///   <c>true</c> if the element is an import child element; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            bool result = false;
            if (localName == "UserPrompts")
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Checks if given attributes equal the attributes of the given entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="attributes">The attributes.</param>
        /// <param name="context">The import context.</param>
        /// <returns>True when the attributes are equal, false otherwise.</returns>
        public override bool CheckEqualityOnAttributes(ConfigurableAiAssistantUserPrompts entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The entity has no value attributes, so attributes never cause a conflict.
            return true;
        }

        /// <summary>
        /// Checks if given references equal the references of the given entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="references">The references.</param>
        /// <param name="context">The import context.</param>
        /// <returns>True when the reference names are equal, false otherwise.</returns>
        public override ComparisionState CheckEqualityOnReferences(ConfigurableAiAssistantUserPrompts entity, Dictionary<string, string> references, ImportContext context)
        {
            // This check follows the same rules as UpdateRequiredReferences: a missing key means
            // the assistant has to be null.
            if (references.ContainsKey("ConfigurableAiAssistant"))
            {
                if (entity.ConfigurableAiAssistant == null)
                {
                    // The file names an assistant but the entity has none, so the two differ.
                    return ComparisionState.Undefined;
                }
                string configurableaiassistant = references["ConfigurableAiAssistant"];
                // A key whose value is null counts as equal to any assistant that is set.
                if (configurableaiassistant != null)
                {
                    ConfigurableAiAssistant newConfigurableAiAssistant = context.ConfigurableAiAssistantImportInstance.QueryNewEntityForOldId(configurableaiassistant, context);
                    if (newConfigurableAiAssistant == null)
                    {
                        // The referenced assistant has no imported counterpart, so the comparison
                        // cannot be made.
                        return ComparisionState.MergeImpossible;
                    }

                    // Compared by database id rather than by reference, because session proxies
                    // and loaded instances can be different objects for the same row.
                    if (entity.ConfigurableAiAssistant.Id != newConfigurableAiAssistant.Id)
                    {
                        return ComparisionState.Undefined;
                    }
                }
            }
            else
            {
                if (entity.ConfigurableAiAssistant != null)
                {
                    return ComparisionState.Undefined;
                }
            }

            return ComparisionState.Success;
        }

        /// <summary>
        /// Performs a preliminary check of the file stream column to see if the file stream
        /// content is actually changed. This is important for the conflict resolution. If content
        /// wasn't changed, there will be no actual comparison performed (conflict won't be
        /// generated). Therefore, in the return value, the xml version as well as the
        /// """database version""" of the content changed value has to be signaled. Also the
        /// properties containing the actual file stream data have to be updated (but not saved),
        /// as the column may be compared later on.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="reader">The xml reader.</param>
        /// <param name="context">The import context.</param>
        /// <returns>A ComparisionState value, specifying the comparison result.</returns>
        public override ComparisionState PerformPreliminaryFileStreamCheck(ConfigurableAiAssistantUserPrompts entity, XmlReader reader, ImportContext context)
        {
            // There are no file stream columns, so there is never a content change to report.
            return ComparisionState.Success;
        }

        /// <summary>
        /// Checks for equality in the file stream column. Check the ConflictInformation class
        /// for information about how column equality checks can be used.
        /// An example implementation for this method can be found in the corresponding import
        /// class.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="fileStreamColumnName">The name of the file stream column.</param>
        /// <param name="reader">The xml reader.</param>
        /// <param name="context">The import context.</param>
        /// <returns>
        ///   <c>true</c>, if the file stream data is equal, <c>false</c> otherwise.
        /// </returns>
        public override bool CheckEqualityOnFileStreams(ConfigurableAiAssistantUserPrompts entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Gets a dictionary of all attributes (={ name, value }) to compare a entity to
        /// off the xml attributes. Xml attributes are a list of all attributes, contained inside the xml.
        /// </summary>
        /// <param name="xmlAttributes">The xml attributes.</param>
        /// <param name="context">The import context.</param>
        /// <returns>A dictionary of all attributes.</returns>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Empty, to match GetAttributeNames; this type has no value attributes to compare.
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Gets a dictionary of all references (= { name, reference }) to compare a entity to
        /// off the xml attributes. These references can be updated later on.
        /// </summary>
        /// <param name="xmlReferences">The xml references.</param>
        /// <param name="context">The import context.</param>
        /// <returns>A dictionary of all references.</returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // Only keys that are present are copied, so an absent reference stays absent and
            // CheckEqualityOnReferences reads it as "must be null".
            Dictionary<string, string> refs = new Dictionary<string, string>();
            if (xmlReferences.ContainsKey("ConfigurableAiAssistant"))
            {
                refs.Add("ConfigurableAiAssistant", xmlReferences["ConfigurableAiAssistant"]);
            }
            return refs;
        }

        /// <summary>
        /// Reads all child elements (elements that are NOT properties, collections and references)
        /// for which it is not ruled out that they are either collection elements or single
        /// embedded properties and adds them to the import information.
        /// </summary>
        /// <param name="entityIdentifier">The parent EntityIdentifier.</param>
        /// <param name="context">The import context.</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // Registers the existing children so they can be matched during the merge, and those
            // left unmatched removed.
            ReadUserPromptsChild(entityIdentifier, context);
        }

        /// <summary>
        /// Removes the children entities, since they could not be merged.
        /// </summary>
        /// <param name="entityIdentifier">The parent EntityIdentifier.</param>
        /// <param name="context">The import context.</param>
        ///  <param name="replicationPoint">The ReplicationPointInformation if an import for a revision id was set.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            // Removes the UserPrompts children that were not matched; this uses the same
            // collection name as MergeChildElement.
            RemoveChildrenFromCollection("UserPrompts", entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Tries to get a value using the specified attributeName.
        /// </summary>
        /// <param name="attributeName">The attribute name.</param>
        /// <param name="attributeValue">The attribute value.</param>
        /// <param name="context">The import context.</param>
        /// <param name="value">The value.</param>
        /// <returns>
        ///   <c>True</c> if the attribute value could be read; otherwise <c>False</c>.
        /// </returns>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            return false;
        }

        /// <summary>
        /// Gets an enumberable of all reference names to check the values.
        /// If a single reference is ALWAYS ruled out as no match, it is possible NOT to return
        /// the respective attribute's name. However, care has to be taken on testing, especially when using
        /// NHibernate, as the flushing behavior is  somewhat tricky.
        /// </summary>
        /// <returns>All reference names.</returns>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // This has to list the same reference names as GetReferences and
            // UpdateRequiredReferences.
            yield return "ConfigurableAiAssistant";
        }

        /// <summary>
        /// Gets an enumberable of all attribute names to check the values.
        /// If a single attribute is ALWAYS ruled out as no match, it is possible NOT to return
        /// the respective attribute's name. However, care has to be taken on testing, especially when using
        /// NHibernate, as the flushing behavior is  somewhat tricky.
        /// </summary>
        /// <returns>All attribute names.</returns>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// Gets an enumberable of all child names of child collections that are saved as single properties.
        /// </summary>
        /// <returns>All single child collection names.</returns>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// Since some of the required references maybe need to remain nil (though, we STILL receive a
        /// reference attribute that was neither the Guid.Empty nor null), one has to implement this
        /// method manually to make sure that even those references to which a failed attempt was made
        /// to assign them, are nil in the end.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public override void ResetRequiredReferences(ConfigurableAiAssistantUserPrompts entity, ImportContext context)
        {
            // Clears the assistant so a reference that failed to resolve ends up as null rather
            // than keeping an old value.
            entity.ConfigurableAiAssistant = null;
        }

        /// <summary>
        /// Ensures that the given collection of attributes contains references to all attributes that are required for this entity
        /// type. If an attribute is missing, this method has to add a corresponding entry with a value representing reset.
        /// This is important for revision imports where the source state does not necessarily specify all attributes but still
        /// important to ensure that non-default values, now implicitly specified by the new state by not mentioning them,
        /// are overridden. Does not have to include attributes that represent references to other elements as the function
        /// which imports dependencies after all elements have been imported will reset references that are not mentioned in
        /// the given attributes dictionary. If not implemented, nothing will happen it is just a performance improvement.
        /// </summary>
        /// <param name="attributes">The attributes.</param>
        /// <param name="context">The import context.</param>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        /// <summary>
        /// Reads an import collection child element (if there exist any).
        /// </summary>
        /// <param name="entityIdentifier">The parent EntityIdentifier.</param>
        /// <param name="context">The import context.</param>
        private void ReadUserPromptsChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // Loads the already stored parent; its current UserPrompts are the candidates for
            // merging.
            ConfigurableAiAssistantUserPrompts parentInstance = EntityManager.Load<ConfigurableAiAssistantUserPrompts>(entityIdentifier.Id, context);

            // The predicate is always true, so every child is registered.
            foreach (UserPrompt childEntityInstance in parentInstance.UserPrompts.Where(childEntityInstance => true))
            {
                context.ImportInformation.AddChildEntity(
                    entityIdentifier,
                    "UserPrompts",
                    new EntityImportIdentifier(
                        childEntityInstance.GetType(),
                        EntityManager.GetIdentifier(childEntityInstance, context),
                        context.UserPromptImportInstance.GetUuid(childEntityInstance, context),
                        context.UserPromptImportInstance.GetOuid(childEntityInstance, context),
                        context.UserPromptImportInstance.GetCuid(childEntityInstance, context),
                        context.UserPromptImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
            }
        }

        #endregion
    }
}
