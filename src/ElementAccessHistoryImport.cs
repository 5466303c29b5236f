using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Import instance for entity type 'ElementAccessHistory'.
    /// </summary>
    public class ElementAccessHistoryImport : EntityImportBase<ElementAccessHistory, ImportContext>
    {
        /// <summary>
        /// Updates required references.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="entityId">Id of <paramref name="entity"/>.</param>
        /// <param name="oldId">Old id of <paramref name="entity"/>.</param>
        /// <param name="parentEntity">Identifier of parent entity.</param>
        /// <param name="parentChildPropertyName">Property name within parent entity pointing on <paramref name="entity"/>.</param>
        /// <param name="references">Resolved references of <paramref name="entity"/>.</param>
        /// <param name="xmlReader">Provides xml data of <paramref name="entity"/>.</param>
        /// <param name="elementImportMode">Import mode defined on current element.</param>
        /// <param name="context">The 'ImportContext'.</param>
        /// <returns>
        /// RequiredReferencesState.Complete - All required references were updated.
        /// RequiredReferencesState.Incomplete - Some required references were not updated; but could be updated with info referenced by xmlReader.
        /// RequiredReferencesState.None - No required references at all.
        /// </returns>
        public override RequiredReferencesState UpdateRequiredReferences(ElementAccessHistory entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            return RequiredReferencesState.Complete;
        }

        /// <summary>
        /// Updates attributes.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="attributes">Attributes to update.</param>
        /// <param name="context">The 'ImportContext'.</param>
        public override void UpdateAttributes(ElementAccessHistory entity, Dictionary<string, string> attributes, ImportContext context)
        {
        }

        /// <summary>
        /// Triggers reading of file stream references.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="reader">Xml reader.</param>
        /// <param name="context">The 'ImportContext'.</param>
        public override void ReadFileStreamReference(ElementAccessHistory entity, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Updates a file stream.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="fileStreamColumnName">Name of column containing a file stream to update.</param>
        /// <param name="reader">Xml reader.</param>
        /// <param name="context">The 'ImportContext'.</param>
        public override void UpdateFileStream(ElementAccessHistory entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Updates references.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="oldId">Old id of entity instance.</param>
        /// <param name="references">Resolved references to update.</param>
        /// <param name="removeReferences">Defines if removing reference should be considered.</param>
        /// <param name="context">The 'ImportContext'.</param>
        public override void UpdateReferences(ElementAccessHistory entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }

        /// <summary>
        /// Merges a child element.
        /// </summary>
        /// <param name="xmlReader">Provides node which should be tested to be merged.</param>
        /// <param name="entityIdentifier">Entity to be updated.</param>
        /// <param name="xmiId">Xmi Id of child entity to merge.</param>
        /// <param name="uuid">The Uuid of child entity to merge.</param>
        /// <param name="ouid">The Ouid of child entity to merge.</param>
        /// <param name="cuid">The Cuid of child entity to merge.</param>
        /// <param name="context">The 'ImportContext'.</param>
        /// <param name="parentImportMode">Import mode defined on current element.</param>
        /// <returns>
        /// NoMapping - Xml data could not be merged, since child element is not specified for entity.
        /// Merged - Xml data was merged.
        /// MergedWithError - Xml data was merged; but some data had error.
        /// MergedWithReferenceUpdateFailure - Xml data was merged; but some required references could not be updated.
        /// MergedWithIndeterministicRequiredReference - Xml data was merged; but some required references did not update to a deterministic state.
        /// MergedWithIndeterministicRequiredReferenceAndMergeError - Xml data was merged; but some required references did not update to a deterministic state and merge failed.
        /// </returns>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Nodes outside the configured entities namespace are not children of this entity and
            // are left to other handlers.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.NoMapping;
            }

            // A child in the entities namespace must declare its type, because the type selects
            // the importer used to merge or create it.
            string childEntityTypeName = GetEntityTypeName(xmlReader);
            if (childEntityTypeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            EntityImportIdentifier collectionEntityImportIdentifier = null;

            // "ElementAccesses" is the only child collection this entity has; any other local name
            // falls through to NoMapping.
            if (xmlReader.LocalName == "ElementAccesses")
            {
                // In a full project import the existing collection is not matched first, so every
                // child goes straight to MergeOrCreateEntity with a null collection identifier;
                // otherwise an existing child found by xmi id or unique ids is passed on to be
                // merged.
                if (context.Configuration.ImportMode != ImportMode.FullProject)
                {
                    MergeChildCollection(xmlReader, entityIdentifier, "ElementAccesses", childEntityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out collectionEntityImportIdentifier);
                }
                // Runs in both modes, using the matched collection entry when one was found and
                // null when not.
                return MergeOrCreateEntity(xmlReader, childEntityTypeName, entityIdentifier, "ElementAccesses", collectionEntityImportIdentifier, context, parentImportMode);
            }

            return ChildMergeState.NoMapping;
        }

        /// <summary>
        /// Sets parent entity accordingly to <paramref name="parentChildPropertyName"/>.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="parent">The parent entity instance.</param>
        /// <param name="parentChildPropertyName">Property name within parent entity pointing on <paramref name="entity"/>.</param>
        /// <param name="context">The 'ImportContext'.</param>
        public override void SetParent(ElementAccessHistory entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // The parent is set only when it is a ProjectUser reached through
            // "ElementAccessHistory"; any other parent or property name leaves the entity
            // unchanged.
            if (parent is ProjectUser && parentChildPropertyName == "ElementAccessHistory")
            {
                entity.ProjectUser = (ProjectUser)parent;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance supports unique identifiers.
        /// </summary>
        /// <param name="context">The 'ImportContext'.</param>
        /// <returns>
        ///   <c>true</c> if supports unique identifiers; otherwise, <c>false</c>.
        /// </returns>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // Returning true lets the importer match incoming histories against existing ones by
            // Uuid, Ouid and Cuid.
            return true;
        }

        /// <summary>
        /// Sets the uuid of <paramref name="entity"/>.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="uuid">A uuid value.</param>
        /// <param name="context">The 'ImportContext'.</param>
        public override void SetUuid(ElementAccessHistory entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws a FormatException for text that is not a valid Guid, so a
            // malformed uuid stops the import of this entity.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        /// <summary>
        /// Gets the unique identifier of <paramref name="entity"/>.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="context">The 'ImportContext'.</param>
        /// <returns>The formatted unique identifier of <paramref name="entity"/>.</returns>
        public override string GetUuid(ElementAccessHistory entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Sets the original unique identifier of <paramref name="entity"/>.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="ouid">A original unique identifier.</param>
        /// <param name="context">The 'ImportContext'.</param>
        public override void SetOuid(ElementAccessHistory entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        /// <summary>
        /// Gets the original unique identifier of <paramref name="entity"/>.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="context">The 'ImportContext'.</param>
        /// <returns>The formatted original unique identifier of <paramref name="entity"/>.</returns>
        public override string GetOuid(ElementAccessHistory entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Sets the common unique identifier of <paramref name="entity"/>.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="cuid">A common unique identifier.</param>
        /// <param name="context">The 'ImportContext'.</param>
        public override void SetCuid(ElementAccessHistory entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        /// <summary>
        /// Gets the common unique identifier of <paramref name="entity"/>.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="context">The 'ImportContext'.</param>
        /// <returns>The formatted common unique identifier of <paramref name="entity"/>.</returns>
        public override string GetCuid(ElementAccessHistory entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Sets the value indicating if entity instance should be treated as stub.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="value">The value indicating if entity instance is a stub.</param>
        /// <param name="context">The 'ImportContext'.</param>
        public override void SetIsStub(ElementAccessHistory entity, bool value, ImportContext context)
        {
            // Stub marks a history created only to hold a reference, before its full content has
            // been read.
            entity.Stub = value;
        }

        /// <summary>
        /// Determines whether <paramref name="localName"/> represents a valid child element.
        /// </summary>
        /// <param name="localName">Name of xml node.</param>
        /// <param name="context">The 'ImportContext'.</param>
        /// <returns>True if local name of xml node was valid child; otherwise false.</returns>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // Only "ElementAccesses" is a child element; this must agree with MergeChildElement
            // and the exporter's collection name.
            bool valid = false;

            if (localName == "ElementAccesses")
            {
                valid = true;
            }

            return valid;
        }

        /// <summary>
        /// Evaluates if attributes are equal.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="attributes">Attributes to update.</param>
        /// <param name="context">The 'ImportContext'.</param>
        /// <returns>True if specified attributes are equal to attributes of <paramref name="entity"/>, otherwise false. True is also returned if no evaluation is performed.</returns>
        public override bool CheckEqualityOnAttributes(ElementAccessHistory entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The history has no value attributes, so attribute comparison always reports equal.
            return true;
        }

        /// <summary>
        /// Evaluates if references are equal.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="references">Resolved references to update.</param>
        /// <param name="context">The 'ImportContext'.</param>
        /// <returns>
        /// 1 - All tests passed.
        /// -1 - At least one test failed.
        /// 0 - Not all tests are conclusive.
        /// </returns>
        public override ComparisionState CheckEqualityOnReferences(ElementAccessHistory entity, Dictionary<string, string> references, ImportContext context)
        {
            // With no references of its own, reference comparison cannot decide and leaves the
            // verdict to other checks.
            return ComparisionState.Inconclusive;
        }

        /// <summary>
        /// Performs a preliminary check that file stream is equal to version in data base.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="reader">Xml reader.</param>
        /// <param name="context">The 'ImportContext'.</param>
        /// <returns>
        /// The file stream data is not equal.
        /// The file stream data is equal or the preliminary test is inconclusive.
        /// By returning Identical the further tests per file stream will be ignored.
        /// </returns>
        public override ComparisionState PerformPreliminaryFileStreamCheck(ElementAccessHistory entity, XmlReader reader, ImportContext context)
        {
            // The history holds no file streams, so the preliminary check stays inconclusive.
            return ComparisionState.Inconclusive;
        }

        /// <summary>
        /// Evaluates if file stream colum is equal to one in database.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="fileStreamColumnName">Name of column containing a file stream to update.</param>
        /// <param name="reader">Xml reader to read file stream from.</param>
        /// <param name="context">The 'ImportContext'.</param>
        /// <returns>True if file stream is equal, otherwise false. True is returned if equality can not be evaluated.</returns>
        public override bool CheckEqualityOnFileStreams(ElementAccessHistory entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Gets a dictionary containing supported attribute names and values from property <paramref name="xmlAttributes"/>.
        /// </summary>
        /// <param name="xmlAttributes">Property containing attributes.</param>
        /// <param name="context">The 'ImportContext'.</param>
        /// <returns>A dictionary containing attribute names and values.</returns>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // A new empty dictionary is returned on every call, as the history reads no attributes
            // from the XML.
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            return attributes;
        }

        /// <summary>
        /// Gets a dictionary containing supported reference names and xmi ids.
        /// </summary>
        /// <param name="xmlReferences">Property containing reference names.</param>
        /// <param name="context">The 'ImportContext'.</param>
        /// <returns>A dictionary containing references names and xmi ids.</returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // Likewise empty, because the history has no reference attributes.
            Dictionary<string, string> references = new Dictionary<string, string>();
            return references;
        }

        /// <summary>
        /// Reads multiple children referenced within <paramref name="entityIdentifier"/> and stores them in importInformation of <paramref name="context"/>.
        /// </summary>
        /// <param name="entityIdentifier">Entity identifier.</param>
        /// <param name="context">The 'ImportContext'.</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // Existing children are recorded before import so RemoveChildren can later tell which
            // ones the imported data no longer contains.
            ReadElementAccessesChild(entityIdentifier, context);
        }

        /// <summary>
        /// Removes children which are not referenced within the specified impor information.
        /// </summary>
        /// <param name="entityIdentifier">Entity identifier.</param>
        /// <param name="context">The 'ImportContext'.</param>
        /// <param name="replicationPoint">The value indicating if the surrounding xml elements is an replication point.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            // Accesses stored for this history but not met in the imported "ElementAccesses"
            // collection are removed, so the stored history ends up matching the imported one.
            RemoveChildrenFromCollection("ElementAccesses", entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Gets the property value specified by <paramref name="attributeName"/> and <paramref name="attributeValue"/>.
        /// </summary>
        /// <param name="attributeName">The name of the attribute to update.</param>
        /// <param name="attributeValue">The value of the attribute to update.</param>
        /// <param name="context">The 'ImportContext'.</param>
        /// <param name="value">The specified attribute value.</param>
        /// <returns>True if the attribute name and value could be converted to an entity type property or constant member and corresponding property value</returns>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // No attribute maps to a property value, so the out value is null and the result false
            // for every name.
            value = null;
            return false;
        }

        /// <summary>
        /// Returns a list of remaining required references.
        /// </summary>
        /// <param name="context">The 'ImportContext'.</param>
        /// <returns>Remaining required references.</returns>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// Returns a list of remaining required attributes.
        /// </summary>
        /// <param name="context">The 'ImportContext'.</param>
        /// <returns>Remaining required attributes.</returns>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// Returns a list of required entity type names for child entites directly referenced by the entity.
        /// </summary>
        /// <param name="context">The 'ImportContext'.</param>
        /// <returns>Remaining required child entity type names.</returns>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// Resets the references which are required to create the specific element.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="context">The 'ImportContext'.</param>
        public override void ResetRequiredReferences(ElementAccessHistory entity, ImportContext context)
        {
        }

        /// <summary>
        /// Ensures that the obligatory attribute is existing.
        /// </summary>
        /// <param name="attributes">Attributes to update.</param>
        /// <param name="context">The 'ImportContext'.</param>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        /// <summary>
        /// Reads all children defined within 'ElementAccesses', if any.
        /// </summary>
        /// <param name="entityIdentifier">Entity to be updated.</param>
        /// <param name="context">The 'ImportContext'.</param>
        private void ReadElementAccessesChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // The history is loaded by id from the store, so the identifier must refer to a
            // persisted entity.
            ElementAccessHistory entity = EntityManager.Load<ElementAccessHistory>(entityIdentifier.Id, context);

            // Every child is accepted; the predicate keeps the shape shared with filtered
            // collections.
            Func<ElementAccess, bool> predicate = childEntityInstance => true;

            foreach (ElementAccess childEntity in entity.ElementAccesses.Where(predicate))
            {
                // Each existing access is registered with its Uuid, Ouid, Cuid and deviance
                // identifier, taken from the access importer, so incoming accesses can be matched
                // against it by any of these.
                context.ImportInformation.AddChildEntity(entityIdentifier, "ElementAccesses", new EntityImportIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context), context.ElementAccessImportInstance.GetUuid(childEntity, context), context.ElementAccessImportInstance.GetOuid(childEntity, context), context.ElementAccessImportInstance.GetCuid(childEntity, context), context.ElementAccessImportInstance.GetDevianceEntityIdentifier(childEntity, context)));
            }
        }

        /// <summary>
        /// Evaluates if Merge or Create is allowed for child entity. This method is used when entity could be found by unique identifiers.
        /// </summary>
        /// <param name="xmlReader">Provides the node to evaluate which is also the parent of current node. The xmlReader may not be modified.</param>
        /// <param name="parentIdentifier">The parent entity identifier.</param>
        /// <param name="parentChildPropertyName">Property name within parent entity pointing on the child entity.</param>
        /// <param name="childIdentifier">The child entity identifier.</param>
        /// <param name="contextBase">The 'ImportContextBase'.</param>
        /// <param name="parentImportMode">Import mode defined on current element.</param>
        /// <returns>True is Merge or Create is allowed; otherwise, false.</returns>
        public override bool IsMergeOrCreateAllowed(XmlReader xmlReader, EntityIdentifier parentIdentifier, string parentChildPropertyName, EntityIdentifier childIdentifier, ImportContextBase contextBase, ElementImportMode parentImportMode)
        {
            // Merge or create is allowed for every parent link, including
            // "ElementAccessHistory", the property that links a project user to its history.
            return true;
        }
    }
}
