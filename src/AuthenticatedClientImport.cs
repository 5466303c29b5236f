namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System.Collections.Generic;
    using System.Xml;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    /// <summary>
    /// Imports authentication records for database users. Only three plain attributes are carried;
    /// the record has no references, file streams, child collections or unique identifiers.
    /// </summary>
    public class AuthenticatedClientImport : EntityImportBase<AuthenticatedClient, ImportContext>
    {
        /// <summary>
        /// Updates the required references.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(AuthenticatedClient entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // There are no required references, so every record reports them as already updated.
            return RequiredReferencesState.Updated;
        }

        /// <summary>
        /// Updates the given entity with the specified element's attributes.
        /// </summary>
        /// <param name="entity">The entity to be updated with the given values.</param>
        /// <param name="attributes">The attributes to update the entity with.</param>
        public override void UpdateAttributes(AuthenticatedClient entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Attributes in the ignore list are left as they are; any other attribute missing from
            // the input is reset to its default rather than kept.
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            if (this.ExecuteAttributeMerge("Name", attributesToIgnore))
            {
                if (attributes.ContainsKey("Name"))
                {
                    entity.Name = attributes["Name"];
                }
                else
                {
                    // A missing Name sets the empty string; GetAttributes supplies the same
                    // default, so the import and the equality check agree.
                    entity.Name = string.Empty;
                }
            }

            if (this.ExecuteAttributeMerge("AuthenticationCode", attributesToIgnore))
            {
                if (attributes.ContainsKey("AuthenticationCode"))
                {
                    // XmlConvert.ToInt64 throws on a value that is not a valid 64-bit integer,
                    // which stops the update part way: Name may already have been changed.
                    entity.AuthenticationCode = System.Xml.XmlConvert.ToInt64(attributes["AuthenticationCode"]);
                }
                else
                {
                    // A missing code is stored as 0, matching the "0" default from GetAttributes.
                    entity.AuthenticationCode = 0;
                }
            }

            if (this.ExecuteAttributeMerge("AuthenticationToken", attributesToIgnore))
            {
                if (attributes.ContainsKey("AuthenticationToken"))
                {
                    entity.AuthenticationToken = attributes["AuthenticationToken"];
                }
                else
                {
                    // A missing token is cleared to the empty string, so an import without the
                    // attribute removes any stored token.
                    entity.AuthenticationToken = string.Empty;
                }
            }
        }

        /// <summary>
        /// Reads the file stream reference that might have been defined by the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="reader">The XmlReader.</param>
        public override void ReadFileStreamReference(AuthenticatedClient entity, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Updates the given entity.
        /// </summary>
        /// <param name="entity">The entity to update.</param>
        /// <param name="fileStreamColumnName">The "name" of the file stream column.</param>
        /// <param name="reader">The XmlReader.</param>
        public override void UpdateFileStream(AuthenticatedClient entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Updates the references to point to the updated elements.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="oldId">The old id.</param>
        /// <param name="references">The references to importing entities.</param>
        /// <param name="removeReferences">Indicates whether references should be cleared.</param>
        public override void UpdateReferences(AuthenticatedClient entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }

        /// <summary>
        /// Merges a child element.
        /// </summary>
        /// <param name="xmlReader">The XmlReader from which the child element is to be merged.</param>
        /// <param name="context">The context.</param>
        /// <returns>Returns an instance of ChildMergeState indicating the progress made in the merge operation.</returns>
        /// <remarks>
        ///   <para>
        ///     When the entity is a child instance then the method should check whether this is the element being merged.
        ///     In that case the entity should be updated with the values from the xmlReader instance.
        ///     The return value must then be ChildMergeState.SelfAsChildElement.
        ///   </para>
        ///   <para>
        ///     When the entity is not a child instance then the entity might have child collections
        ///     which have to be checked whether the corresponding element is being merged. 
        ///     If there exists a child collection then the entity should be updated with the values from the xmlReader instance.
        ///     The return value must then be ChildMergeState.OtherChildElements - in case the entity itself is not the child (but a child collection matched it).
        ///   </para>
        /// </remarks>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Elements from another namespace are not treated as entity children.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.NoneAsChildElement;
            }

            // An element in the entities namespace without a type name is rejected by throwing
            // rather than skipped.
            if (this.GetEntityTypeName(xmlReader) == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }


            // This entity has no child collections, so no element ever matches as its child.
            return ChildMergeState.NoneAsChildElement;
        }

        /// <summary>
        /// Sets the parent of the given entity.
        /// </summary>
        /// <param name="entity">The child entity whose parent is to be set.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="parentChildPropertyName">Name of the parent's property representing the child.</param>
        public override void SetParent(AuthenticatedClient entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // The parent is set only for a DatabaseUser linked through "AuthenticatedClients"; any
            // other pairing leaves DatabaseUser unchanged without raising an error.
            if (parent is DatabaseUser && parentChildPropertyName == "AuthenticatedClients")
            {
                entity.DatabaseUser = (DatabaseUser)parent;
            }
        }

        /// <summary>
        /// Defines the capability for unique identifier support. In general entities shall support UUID, but in some cases there are different identifiers (e.g. RequirementsDocuments and Tables support default naming)
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // Returns false, and the identifier getters all return null, so records cannot be
            // matched across files by UUID, OUID or CUID.
            return false;
        }


        /// <summary>
        /// Sets the "UUID" property.
        /// </summary>
        /// <param name="uuid">The uuid value.</param>
        public override void SetUuid(AuthenticatedClient entity, string uuid, ImportContext context)
        {
        }

        /// <summary>
        /// Gets the UUID of the entity.
        /// </summary>
        public override string GetUuid(AuthenticatedClient entity, ImportContext context)
        {
            return null;
        }

        /// <summary>
        /// Sets the "OUID" property.
        /// </summary>
        /// <param name="ouid">The ouid value.</param>
        public override void SetOuid(AuthenticatedClient entity, string ouid, ImportContext context)
        {
        }

        /// <summary>
        /// Gets the OUID of the entity.
        /// </summary>
        public override string GetOuid(AuthenticatedClient entity, ImportContext context)
        {
            return null;
        }

        /// <summary>
        /// Sets the "CUID" property.
        /// </summary>
        /// <param name="cuid">The cuid value.</param>
        public override void SetCuid(AuthenticatedClient entity, string cuid, ImportContext context)
        {
        }

        /// <summary>
        /// Gets the CUID of the entity.
        /// </summary>
        public override string GetCuid(AuthenticatedClient entity, ImportContext context)
        {
            return null;
        }

        /// <summary>
        /// Indicates whether this instance is a stub, i.e. no properties are initialized yet.
        /// </summary>
        public override void SetIsStub(AuthenticatedClient entity, bool value, ImportContext context)
        {
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }

        /// <summary>
        /// Determines whether the attributes of the entity are equal to the given ones (implicitly meaning that no further updating is required).
        /// </summary>
        /// <param name="attributes">The attributes.</param>
        /// <returns>Returns <c>true</c> if the attributes are equal, <c>false</c> otherwise.</returns>
        public override bool CheckEqualityOnAttributes(AuthenticatedClient entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Must use the same defaults as UpdateAttributes: a missing attribute counts as equal
            // only when the entity already holds the default value.
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            if (this.ExecuteAttributeMerge("Name", attributesToIgnore))
            {
                if (attributes.ContainsKey("Name"))
                {
                    if (entity.Name != attributes["Name"])
                    {
                        // The first difference ends the check; the later attributes are not
                        // compared.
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

            if (this.ExecuteAttributeMerge("AuthenticationCode", attributesToIgnore))
            {
                if (attributes.ContainsKey("AuthenticationCode"))
                {
                    // The comparison is numeric, so "007" and "7" count as equal; an invalid
                    // number throws here instead of returning false.
                    if (entity.AuthenticationCode != System.Xml.XmlConvert.ToInt64(attributes["AuthenticationCode"]))
                    {
                        return false;
                    }
                }
                else
                {
                    // With the attribute missing, a stored code of 0 is equal to the input.
                    if (entity.AuthenticationCode != 0)
                    {
                        return false;
                    }
                }
            }

            if (this.ExecuteAttributeMerge("AuthenticationToken", attributesToIgnore))
            {
                if (attributes.ContainsKey("AuthenticationToken"))
                {
                    if (entity.AuthenticationToken != attributes["AuthenticationToken"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.AuthenticationToken != string.Empty)
                    {
                        return false;
                    }
                }
            }

            // Attributes that are ignored are never compared, so an entity that differs only in
            // those still counts as equal.
            return true;
        }

        /// <summary>
        /// Determines whether the referenced entities are equal to the given ones (implicitly meaning that no further updating is required).
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(AuthenticatedClient entity, Dictionary<string, string> references, ImportContext context)
        {
            // NotEqual is always returned, even though the record has no references.
            return ComparisionState.NotEqual;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(AuthenticatedClient entity, XmlReader reader, ImportContext context)
        {
            // Always NotEqual, so the preliminary check never lets the file stream comparison be
            // skipped.
            return ComparisionState.NotEqual;
        }

        /// <summary>
        /// Determines whether the file streams of entities are equal to the given ones (implicitly meaning that no further updating is required).
        /// </summary>
        public override bool CheckEqualityOnFileStreams(AuthenticatedClient entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            // The record has no file streams, so that comparison always passes.
            return true;
        }

        /// <summary>
        /// Gets the attributes simply by reading the XML attributes - no further conversion or preprocessing of any kind is applied.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(System.Collections.Generic.Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Every attribute always gets an entry, filled with its default when absent. Because
            // of this, the "missing" branches in UpdateAttributes and CheckEqualityOnAttributes
            // are not reached when their input comes from here.
            Dictionary<string, string> attributes = new Dictionary<string, string>();

            if (xmlAttributes.ContainsKey("Name"))
            {
                attributes.Add("Name", xmlAttributes["Name"]);
            }
            else
            {
                attributes.Add("Name", string.Empty);
            }

            if (xmlAttributes.ContainsKey("AuthenticationCode"))
            {
                attributes.Add("AuthenticationCode", xmlAttributes["AuthenticationCode"]);
            }
            else
            {
                // The default is the string form of 0, so it converts back to the same number in
                // UpdateAttributes and TryGetValue.
                attributes.Add("AuthenticationCode", System.Xml.XmlConvert.ToString(0));
            }

            if (xmlAttributes.ContainsKey("AuthenticationToken"))
            {
                attributes.Add("AuthenticationToken", xmlAttributes["AuthenticationToken"]);
            }
            else
            {
                attributes.Add("AuthenticationToken", string.Empty);
            }

            return attributes;
        }

        /// <summary>
        /// Gets the references simply by reading the XML references - no further conversion or preprocessing of any kind is applied.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // Always empty, since the record has no references.
            Dictionary<string, string> references = new Dictionary<string, string>();

            return references;
        }

        /// <summary>
        /// Gets the single-child-collection attributes simply by reading the nested XML elements - no further conversion or preprocessing of any kind is applied.
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        /// <summary>
        /// Converts one raw attribute value to its property type and returns false for unknown
        /// names. An invalid AuthenticationCode throws here; it does not return false.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;

            if (attributeName == "Name")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "AuthenticationCode")
            {
                value = System.Xml.XmlConvert.ToInt64(attributeValue);
                return true;
            }

            if (attributeName == "AuthenticationToken")
            {
                value = attributeValue;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Provides the attribute (i.e. non-reference) names to be processed.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // These names must match the keys used in GetAttributes, UpdateAttributes and
            // TryGetValue.
            yield return "Name";
            yield return "AuthenticationCode";
            yield return "AuthenticationToken";
        }

        /// <summary>
        /// Provides the references to be processed.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// Provides the single-child-collection attributes to be processed.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        public override void ResetRequiredReferences(AuthenticatedClient entity, ImportContext context)
        {
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Only the base check runs; no attributes specific to this type are added.
            base.EnsureAttributeExists(attributes, context);
        }

    }
}
