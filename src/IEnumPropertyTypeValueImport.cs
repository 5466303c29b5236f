namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    #region Using Directives

    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;

    #endregion

    /// <summary>
    /// Translates an enum property type value and its child entities.
    /// </summary>
    public class IEnumPropertyTypeValueImport : EntityImportBase<IEnumPropertyTypeValue, ImportContext>
    {
        #region Static Fields

        // Attributes that are not updated on an existing entity during a merge or restore.
        private static readonly IList<string> AttributesToIgnore = new List<string>()
        {
            "Name",
        };

        #endregion

        /// <summary>
        /// Updates the required references of an enum property type value using the references dictionary. Does not yet
        /// update or create the references.
        /// </summary>
        /// <param name="entity">The enum property type value to update the required references on.</param>
        /// <param name="entityId">The uuid of the entity when present in the xml.</param>
        /// <param name="oldId">The old id of the enum property type value.</param>
        /// <param name="parentEntity">The entity identifier of the parent.</param>
        /// <param name="parentChildPropertyName">The name of the collection in the parent the entity is contained in.</param>
        /// <param name="references">Dictionary containing all the references as found in the xml.</param>
        /// <param name="xmlReader">The xml reader, in the appropriate position to read the references if advanced
        /// referencing of recursive entities is required.</param>
        /// <param name="elementImportMode">The import mode using which this entity will be imported.</param>
        /// <param name="context">The import context object.</param>
        /// <returns>The RequiredReferencesState state of the entity after the operation.</returns>
        public override RequiredReferencesState UpdateRequiredReferences(IEnumPropertyTypeValue entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // This entity has no required references, so it is always up to date and never delays
            // import ordering.
            return RequiredReferencesState.UpToDate;
        }

        /// <summary>
        /// Updates the attributes of an enum property type value using the attributes dictionary.
        /// </summary>
        /// <param name="entity">The enum property type value to update the attributes on.</param>
        /// <param name="attributes">Dictionary containing all the attributes as found in the xml.</param>
        /// <param name="context">The import context object.</param>
        public override void UpdateAttributes(IEnumPropertyTypeValue entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The same ignore list feeds CheckEqualityOnAttributes, so an attribute skipped here
            // is also skipped in comparison, and an ignored Name difference never marks the value
            // as changed.
            IList<string> propertiesToIgnore = this.GetAttributesToIgnoreByUpdate(entity, context);
            
            // When Name is ignored during a merge or restore of an existing value, the local name
            // is kept even if the exported name differs.
            if(ExecuteAttributeMerge("Name", propertiesToIgnore))
            {
                // StringProperty: Name
                if (attributes.ContainsKey("Name"))
                {
                    entity.Name = attributes["Name"];
                }
                else
                {
                    // A missing Name attribute clears the name to an empty string rather than
                    // keeping the old value, matching the empty default that GetAttributes
                    // inserts.
                    entity.Name = string.Empty;
                }
            }
            if(ExecuteAttributeMerge("Position", propertiesToIgnore))
            {
                // LongProperty: Position
                if (attributes.ContainsKey("Position"))
                {
                    // XmlConvert uses the invariant XML number format, so the position text must
                    // be a plain integer such as "12"; a value outside the Int64 range or with a
                    // decimal part throws instead of being truncated.
                    entity.Position = XmlConvert.ToInt64(attributes["Position"]);
                }
                else
                {
                    // A missing Position resets to 0, the same default GetAttributes writes as
                    // "0", so a missing attribute and an explicit zero import identically.
                    entity.Position = 0;
                }
            }
            if(ExecuteAttributeMerge("Icon", propertiesToIgnore))
            {
                // ByteArrayProperty: Icon
                if (attributes.ContainsKey("Icon"))
                {
                    // The icon is carried as Base64 text; malformed Base64 throws a
                    // FormatException and aborts the update of this value.
                    entity.Icon = Convert.FromBase64String(attributes["Icon"]);
                }
                else
                {
                    // Unlike Name and Position, a missing Icon becomes null, not an empty array,
                    // because GetAttributes supplies no default for Icon.
                    entity.Icon = null;
                }
            }
        }

        /// <summary>
        /// Reads a file stream reference of an enum property type value.
        /// This method is called on the export process and is responsible to setting the appropriate data
        /// required by an export.
        /// </summary>
        /// <param name="entity">The enum property type value containing the file stream.</param>
        /// <param name="reader">The xml reader, in the appropriate position to allow reading the file stream reference.</param>
        /// <param name="context">The import context object.</param>
        public override void ReadFileStreamReference(IEnumPropertyTypeValue entity, XmlReader reader, ImportContext context)
        {
        }
        
        /// <summary>
        /// Updates a file stream of an enum property type value using the reader.
        /// This method is called on the import process and is responsible of copying the file stream data to the
        /// appropriate final location.
        /// </summary>
        /// <param name="entity">The enum property type value containing the file stream.</param>
        /// <param name="fileStreamColumnName">The name of the file stream column that is to be updated.</param>
        /// <param name="reader">The xml reader, in the appropriate position to allow reading the file stream reference.</param>
        /// <param name="context">The import context object.</param>
        public override void UpdateFileStream(IEnumPropertyTypeValue entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Updates the references of an enum property type value using the references dictionary.
        /// </summary>
        /// <param name="entity">The enum property type value to update the references on.</param>
        /// <param name="oldId">The old id of the enum property type value.</param>
        /// <param name="references">Dictionary containing all the references as found in the xml.</param>
        /// <param name="removeReferences">Determines whether the merge has to remove alle entries from all references.</param>
        /// <param name="context">The import context object.</param>
        public override void UpdateReferences(IEnumPropertyTypeValue entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }

        /// <summary>
        /// Merges all child elements of an enum property type value.
        /// </summary>
        /// <param name="xmlReader">The xml reader, in the appropriate position to be able to read the
        /// child elements.</param>
        /// <param name="entityIdentifier">The entity identifier of the parent enum property type value.</param>
        /// <param name="xmiId">The id of the childs parent element.</param>
        /// <param name="uuid">The universally unique identifier of the child entity that has been merged beforehand.</param>
        /// <param name="ouid">The originating universally unique identifier of the child entity that has been merged beforehand.</param>
        /// <param name="cuid">The creation universally unique identifier of the child entity that has been merged beforehand.</param>
        /// <param name="context">The import context object.</param>
        /// <param name="parentImportMode">The import mode using which the parent entity is imported.</param>
        /// <returns>The MergeState of the operation.</returns>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Namespace is checked before the type name so that foreign extension elements without
            // a type specifier are skipped instead of raising an error.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                // Ignore elements that are in a foreign namespace
                // This makes it possible to extend the export file with foreign elements that may be exported
                // by extensions.
                return ChildMergeState.WasNotMerged;
            }

            // Any child in the entities namespace must declare a type, even though this entity
            // defines no child elements of its own.
            if (GetEntityTypeName(xmlReader) == null)
            {
                // We require a type specifier.
                throw new ImportException("Child entity must provide a type name.");
            }
            // The switch has no cases because an enum property type value owns no child
            // collections, so every valid child falls through to WasNotMerged.
            switch (xmlReader.LocalName)
            {
            }
            return ChildMergeState.WasNotMerged;
        }

        /// <summary>
        /// Sets the parent of an enum property type value.
        /// This is an optional method which will only be required when recursive references in the parent are used.
        /// </summary>
        /// <param name="entity">The child entity to set the parent on.</param>
        /// <param name="parent">The parent entity.</param>
        /// <param name="parentChildPropertyName">The name of the collection in the parent the entity is contained in.</param>
        /// <param name="context">The import context object.</param>
        public override void SetParent(IEnumPropertyTypeValue entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // Sets Parent when the entity is contained in the Values collection of an enum property type.
            if (parent is IEnumPropertyType && parentChildPropertyName == "Values")
            { 
                // The parent is assigned only from the Values collection of an IEnumPropertyType;
                // any other parent or collection name leaves Parent unchanged.
                entity.Parent = (IEnumPropertyType)parent;
            }
      
        }

        /// <summary>
        /// Gets a value indicating whether the import supports identifying entities using universally unique identifiers (UUID).
        /// </summary>
        /// <param name="context">The import context object.</param>
        /// <returns>True if this object support identifying entities using using the UUIDs, false otherwise.</returns>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }
        
        /// <summary>
        /// Sets the universally unique identifier of an enum property type value.
        /// </summary>
        /// <param name="entity">The entity to set the uuid on.</param>
        /// <param name="uuid">The string representation of the uuid to set.</param>
        /// <param name="context">The import context object.</param>
        public override void SetUuid(IEnumPropertyTypeValue entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws on a string that is not a valid GUID, so a malformed uuid
            // in the file stops the import of this value.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        /// <summary>
        /// Gets the universally unique identifier of an enum property type value.
        /// </summary>
        /// <param name="entity">The entity to get the uuid from.</param>
        /// <param name="context">The import context object.</param>
        /// <returns>The string representation of the uuid.</returns>
        public override string GetUuid(IEnumPropertyTypeValue entity, ImportContext context)
        {
            // The GUID is written in the same XmlConvert form that SetUuid reads, so a value can
            // round-trip through export and import.
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Sets the originating universally unique identifier of an enum property type value.
        /// </summary>
        /// <param name="entity">The entity to set the ouid on.</param>
        /// <param name="ouid">The string representation of the ouid to set.</param>
        /// <param name="context">The import context object.</param>
        public override void SetOuid(IEnumPropertyTypeValue entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        /// <summary>
        /// Gets the originating universally unique identifier of an enum property type value.
        /// </summary>
        /// <param name="entity">The entity to get the ouid from.</param>
        /// <param name="context">The import context object.</param>
        /// <returns>The string representation of the ouid.</returns>
        public override string GetOuid(IEnumPropertyTypeValue entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Sets the creation universally unique identifier of an enum property type value.
        /// </summary>
        /// <param name="entity">The entity to set the cuid on.</param>
        /// <param name="cuid">The string representation of the cuid to set.</param>
        /// <param name="context">The import context object.</param>
        public override void SetCuid(IEnumPropertyTypeValue entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        /// <summary>
        /// Gets the creation universally unique identifier of an enum property type value.
        /// </summary>
        /// <param name="entity">The entity to get the cuid from.</param>
        /// <param name="context">The import context object.</param>
        /// <returns>The string representation of the cuid.</returns>
        public override string GetCuid(IEnumPropertyTypeValue entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Sets whether the entity is marked as a stub.
        /// </summary>
        /// <param name="entity">The entity to set stub property on.</param>
        /// <param name="value">Whether the entity is marked as a stub.</param>
        /// <param name="context">The import context object.</param>
        public override void SetIsStub(IEnumPropertyTypeValue entity, bool value, ImportContext context)
        {
            // Stub is set directly from the import flag and is cleared again when the full entity
            // is later imported with value false.
            entity.Stub = value;
        }

        /// <summary>
        /// Gets a value indicating whether the specified localName is a valid XML child element.
        /// </summary>
        /// <param name="localName">The localName to check.</param>
        /// <param name="context">The import context object.</param>
        /// <returns>True if the localName is considered a valid XML child element, false otherwise.</returns>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }

        /// <summary>
        /// Determines whether an enum property type value has any relevant modifications on the target.
        /// </summary>
        /// <param name="entity">The enum property type value to check modifications on.</param>
        /// <param name="context">The import context object.</param>
        /// <param name="mergeReplicationPoint">The replication to use for collecting assignment meta data.</param>
        /// <returns>True if the enum property type value has any modifications that need merging, false otherwise.</returns>
        public override bool CheckForModificationsOnTarget(IEnumPropertyTypeValue entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Check if the version of the object has changed between the desired revision point
            // and the current timestamp.
            IEnumPropertyTypeValueRevision currentStateRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            // A missing revision for the merge replication point means there is no baseline to
            // compare with, so the value is reported as unmodified rather than conflicting.
            if (currentStateRevision != null &&
                currentStateRevision.EntityVersion < entity.Version)
            {
                // This indicates that there are modifications, therefore return true.
                // Note: In case the EntityVersion is greater than the Version, we assume progress on the exporting side, NOT ON THE IMPORT SIDE!
                return true;
            }
            // An EntityVersion above the current Version also lands here and is treated as
            // progress on the exporting side, so it never blocks the merge.
            return false;
        }

        /// <summary>
        /// Checks the equality of an enum property type value with the specified attribute dictionary.
        /// </summary>
        /// <param name="entity">The enum property type value to check on attributes.</param>
        /// <param name="attributes">The attributes that are in the xml that are to be compared to the current entity.</param>
        /// <param name="context">The import context object.</param>
        /// <returns>True if the entity is equal to the attributes found in the xml, false otherwise.</returns>
        public override bool CheckEqualityOnAttributes(IEnumPropertyTypeValue entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> propertiesToIgnore = this.GetAttributesToIgnoreByUpdate(entity, context);
            
            if(ExecuteAttributeMerge("Name", propertiesToIgnore))
            {
                // StringProperty: Name
                if (attributes.ContainsKey("Name"))
                {
                    // The name comparison is ordinal and case-sensitive, so "Red" and "red" count
                    // as different values.
                    if (entity.Name != attributes["Name"])
                    {
                        return false;
                    }
                }
                else if (entity.Name != string.Empty)
                {
                    return false;
                }
            }
            if(ExecuteAttributeMerge("Position", propertiesToIgnore))
            {
                // LongProperty: Position
                if (attributes.ContainsKey("Position"))
                {
                    // Positions are compared as numbers, so "007" in the file equals a stored 7.
                    if (entity.Position != XmlConvert.ToInt64(attributes["Position"]))
                    {
                        return false;
                    }
                }
                else if (entity.Position != 0)
                {
                    return false;
                }
            }
            if(ExecuteAttributeMerge("Icon", propertiesToIgnore))
            {
                // ByteArrayProperty: Icon
                if (attributes.ContainsKey("Icon"))
                {
                    // Icons are compared byte by byte; a null local icon never equals a present
                    // attribute, even an empty Base64 string that decodes to zero bytes.
                    if (entity.Icon == null || !entity.Icon.SequenceEqual(Convert.FromBase64String(attributes["Icon"])))
                    {
                        return false;
                    }
                }
                else if (entity.Icon != null)
                {
                    return false;
                }
            }
        
            // All non-ignored attributes matched, so the value needs no attribute update.
            return true;
        }

        /// <summary>
        /// Checks the equality of an enum property type value with the specified references dictionary.
        /// </summary>
        /// <param name="entity">The enum property type value to check on references.</param>
        /// <param name="references">The references that are in the xml that are to be compared to the current entity.</param>
        /// <param name="context">The import context object.</param>
        /// <returns>The ComparisionState state of the operation.</returns>
        public override ComparisionState CheckEqualityOnReferences(IEnumPropertyTypeValue entity, Dictionary<string, string> references, ImportContext context)
        {
            // With no references defined, reference comparison cannot find a difference.
            return ComparisionState.Equal;
        }

        /// <summary>
        /// Checks for a preliminary file stream change.
        /// This is an optimization which is ment to determine whether an entity has a changed file stream reference.
        /// If the file stream has been changed, the optimization must always return ComparisionState.NotEqual.
        /// If the file stream has NOT been changed, the optimization may or may not return ComparisionState.NotEqual. 
        /// </summary>
        /// <param name="entity">The enum property type value containing the file stream.</param>
        /// <param name="reader">The xml reader, in the appropriate position to allow reading the file stream reference.</param>
        /// <param name="context">The import context object.</param>
        /// <returns>The ComparisionState state of the operation.</returns>
        public override ComparisionState PerformPreliminaryFileStreamCheck(IEnumPropertyTypeValue entity, XmlReader reader, ImportContext context)
        {
            // There are no file stream columns on this entity, so the preliminary check can never
            // detect a change.
            return ComparisionState.Equal;
        }

        /// <summary>
        /// Checks the equality of an enum property type value with the xml file stream reference.
        /// </summary>
        /// <param name="entity">The enum property type value to check on file streams.</param>
        /// <param name="fileStreamColumnName">The name of the file stream column that is to be checked.</param>
        /// <param name="reader">The xml reader, in the appropriate position to allow reading of the file stream reference.</param>
        /// <param name="context">The import context object.</param>
        /// <returns>True if the entity is equal to the file stream found in the xml, false otherwise.</returns>
        public override bool CheckEqualityOnFileStreams(IEnumPropertyTypeValue entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            // With no file streams, there is nothing to differ, so equality on file streams always
            // holds.
            return true;
        }

        /// <summary>
        /// Gets the attributes of the element in the parameter xmlAttributes which are processed by this method. 
        /// </summary>
        /// <param name="xmlAttributes">The attributes as they are found in the xml.</param>
        /// <param name="context">The import context object.</param>
        /// <returns>The dictionary containing all the attributes which where found in the parameter xmlAttributes
        /// and which are actually also used within this method.</returns>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Name and Position always get an entry, with defaults when absent, so later steps can
            // index them without a key check; Icon is added only when present, so its absence
            // stays visible as a missing key.
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            
            // StringProperty: Name
            if (xmlAttributes.ContainsKey("Name"))
            {
                attributes.Add("Name", xmlAttributes["Name"]);
            }
            else
            {
                attributes.Add("Name", string.Empty);
            }
            
            // LongProperty: Position
            if (xmlAttributes.ContainsKey("Position"))
            {
                attributes.Add("Position", xmlAttributes["Position"]);
            }
            else
            {
                // XmlConvert.ToString(0) produces "0", which ToInt64 parses back to the 0 that
                // UpdateAttributes uses for a missing position.
                attributes.Add("Position", XmlConvert.ToString(0));
            }
            
            // ByteArrayProperty: Icon
            if (xmlAttributes.ContainsKey("Icon"))
            {
                attributes.Add("Icon", xmlAttributes["Icon"]);
            }
            return attributes;
        }

        /// <summary>
        /// Gets the references of the element in the parameter xmlReferences which are processed by this method. 
        /// </summary>
        /// <param name="xmlReferences">The references as they are found in the xml.</param>
        /// <param name="context">The import context object.</param>
        /// <returns>The dictionary containing all the references which where found in the parameter xmlReferences
        /// and which are actually also used within this method.</returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // Note: ONLY SINGULAR!
            Dictionary<string, string> references = new Dictionary<string, string>();
            return references;
        }

        /// <summary>
        /// Reads all the child entities of an enum property type value and stores them using the context.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier of the parent.</param>
        /// <param name="context">The import context object.</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        /// <summary>
        /// Removes all the child entities of an enum property type value.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier of the parent.</param>
        /// <param name="context">The import context object.</param>
        /// <param name="replicationPoint">The replication point of the context to be used.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        /// <summary>
        /// Tries to convert the specified attribute name and its corresponding attribute value into its required type.
        /// </summary>
        /// <param name="attributeName">The name of the attribute.</param>
        /// <param name="attributeValue">The attribute value to convert.</param>
        /// <param name="context">The import context object.</param>
        /// <param name="value">The converted value.</param>
        /// <returns>True if the attribute was found and the value conversion was successful, false otherwise.</returns>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // Value is set to null first because an out parameter must be assigned before the
            // method returns false for an unknown attribute name.
            value = null;
            
            if(attributeName == "Name")
            {
                // Name is kept as the raw string with no conversion, so an empty attribute yields
                // an empty name rather than null.
                value = attributeValue;
                return true;
            }
            else if(attributeName == "Position")
            {
                // Conversion errors are thrown, not reported through the false return, which is
                // only for unknown names. For example, "abc" for Position throws instead of
                // returning false.
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            else if(attributeName == "Icon")
            {
                value = Convert.FromBase64String(attributeValue);
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Gets the identification of the last revision entity for this entity.
        /// </summary>
        /// <param name="entity">The entity for which the last revision is required.</param>
        /// <param name="context">The import context object.</param>
        /// <returns>The identification of the last revision entity for this entity.</returns>
        public override long GetLastRevisionId(IEnumPropertyTypeValue entity, ImportContext context)
        {
            // The latest stored revision, when one exists, provides the revision point id; a value
            // with no revision history falls back to the base rule.
            IEnumPropertyTypeValueRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
            {
                return lastRevision.IEnumPropertyTypeValueRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Initializes this object, optionally reading static data from the database.
        /// </summary>
        /// <param name="context">The import context object.</param>
        public override void Initialize(ImportContextBase context)
        {
            // Deleted revisions are collected only when importing into an existing project with
            // ApplyModifications; a new project has no local history to compare against, and other
            // conflict modes do not replay local deletions.
            if (context.Configuration.ImportMode != ImportMode.NewProject && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.ApplyModifications)
            {
                // Every revision marked deleted in the target project is loaded once here, before
                // any element is read, so later merge steps can tell a locally deleted value from
                // one that never existed.
                IList<IEnumPropertyTypeValueRevision> deletedRevisions = IEnumPropertyTypeValueRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (IEnumPropertyTypeValueRevision revision in deletedRevisions)
                {
                    // The identifier carries only the entity id and the revision point id; the
                    // uuid, ouid and cuid slots are left empty because deleted entities are
                    // matched by id and revision point, not by XML identifiers.
                    EntityRevisionImportIdentifier entityIdentifier = new EntityRevisionImportIdentifier(typeof(IEnumPropertyTypeValue), revision.IEnumPropertyTypeValueId, string.Empty, string.Empty, string.Empty, revision.IEnumPropertyTypeValueRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(entityIdentifier);
                }
            }
        }

        /// <summary>
        /// Gets the names of all the references of an enum property type value.
        /// </summary>
        /// <param name="context">The import context object.</param>
        /// <returns>An enumeration containing the names of all the references of an enum property type value.</returns>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            IList<string> references = new List<string>();
            return references;
        }

        /// <summary>
        /// Gets the names of all the attributes of an enum property type value. 
        /// </summary>
        /// <param name="context">The import context object.</param>
        /// <returns>An enumeration containing the names of all the attributes of an enum property type value.</returns>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // The order of names here matches the order in which UpdateAttributes and
            // CheckEqualityOnAttributes handle them; keep the three in sync when adding an
            // attribute.
            yield return "Name";
            yield return "Position";
            yield return "Icon";
        }

        /// <summary>
        /// Gets the names of all the single child collections of an enum property type value.
        /// </summary>
        /// <param name="context">The import context object.</param>
        /// <returns>An enumeration containing the names of all the single child collections of an enum property
        /// type value.</returns>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            IList<string> singleChildCollections = new List<string>();
            return singleChildCollections;
        }

        /// <summary>
        /// Resets the required references of an enum property type value so it can be selected when required
        /// again later on.
        /// </summary>
        /// <param name="entity">The enum property type value containing the required references.</param>
        /// <param name="context">The import context object.</param>
        public override void ResetRequiredReferences(IEnumPropertyTypeValue entity, ImportContext context)
        {
        }

        /// <summary>
        /// Make sure that the specified attribute contains atleast the specified default value.
        /// </summary>
        /// <param name="attributes">Dictionary containing all the attributes as found in the xml.</param>
        /// <param name="context">The import context object.</param>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // No attribute of this entity needs a default beyond the base behaviour, because
            // GetAttributes already supplies defaults for Name and Position.
            base.EnsureAttributeExists(attributes, context);
        }
        
        /// <summary>
        /// Gets a value indicating whether the specaifed property name is a valid property that can be used
        /// by the extended merge.
        /// </summary>
        /// <param name="propertyOrCollectionName">The attribute or collection name to check.</param>
        /// <returns>True if the property can be used by the extended merge, otherwise false.</returns>
        public override bool CanExecuteExtendedMerge(string propertyOrCollectionName)
        {
            // Every attribute of this entity can take part in the extended merge; there is no
            // exclusion list here.
            return true;
        }
        
        /// <summary>
        /// Gets the attributes collection for the input instance. The attributes returned should not be
        /// updated by the entity merge logic.
        /// </summary>
        /// <param name="entityInstance">The entity instance.</param>
        /// <param name="context">The import context object.</param>
        /// <returns>The attributes collection which will be ignored for update by the merge.</returns>
        public override IList<string> GetAttributesToIgnoreByUpdate(object entityInstance, ImportContextBase context)
        {
            // Outside merge and restore operations nothing is protected, so every attribute in the
            // XML overwrites the entity.
            if (!context.Configuration.IsMergeOrRestoreProjectOrOrganization())
            {
                return null;
            }

            // A transient entity is being created by this import and has no local name to
            // preserve, so it receives all attributes, including Name.
            if (!(entityInstance is IEnumPropertyTypeValue instance) || instance.IsEntityTransient)
            {
                return null;
            }

            // The shared static list is returned, not a copy; callers must not modify it, or every
            // later merge would ignore the changed set.
            return AttributesToIgnore;
        }

        /// <summary>
        /// Gets the deviance identifier of an enum property type value entity.
        /// </summary>
        /// <param name="entity">The entity to get the name for.</param>
        /// <param name="context">The import context object.</param>
        /// <returns>The deviance identifier.</returns>
        public override string GetDevianceEntityIdentifier(IEnumPropertyTypeValue entity, ImportContext context)
        {
            // The deviance identifier comes from an extension on the entity, so deviation reports
            // name this value the same way every other component does.
            return entity.GetEnumPropertyTypeValueDevianceId();
        }      
    }
}
