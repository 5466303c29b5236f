using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
    {
    /// <summary>
    /// AccessTokenImport class.
    /// </summary>
    public class AccessTokenImport : EntityImportBase<AccessToken, ImportContext>
        {
        /// <summary>
        /// Update all required references given access token provides no required references.
        /// </summary>
        /// <param name="entity">The entity containing the references.</param>
        /// <param name="entityId">Id of the entity.</param>
        /// <param name="oldId">Old identifier of entity.</param>
        /// <param name="parentEntity">The parent of the entity if any</param>
        /// <param name="parentChildPropertyName">The name of the relation from the parent to the child.</param>
        /// <param name="references">Dictionary with name-value pairs of required to be updated references.</param>
        /// <param name="xmlReader">The xml reader to be used for fetching the value.</param>
        /// <param name="elementImportMode"> Current element import mode to be set on the parent element from which this entity is deserialized </param>
        /// <param name="context">The context to be used for fire imports.</param>
        /// <returns>State of required reference update. Can be resolved, unresolved, dependent or awaiting parent.</returns>
        public override RequiredReferencesState UpdateRequiredReferences(AccessToken entity, dynamic entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
            {
            // This import instance assumes that access token provides no required references.
            return RequiredReferencesState.Resolved;
            }

        /// <summary>
        /// Update attributes for an access token given name-value pairs.
        /// </summary>
        /// <param name="entity">The entity with the attributes to update.</param>
        /// <param name="attributes">Dictionary with attibute name-value pairs.</param>
        /// <param name="context">The context to be used for fire imports.</param>
        public override void UpdateAttributes(AccessToken entity, Dictionary<string, string> attributes, ImportContext context)
            {
            var attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);

            // Each attribute block runs only when the attribute is not in the ignore set, so
            // ignored attributes keep their current entity value even if the XMI carries a new
            // one.
            if (ExecuteAttributeMerge("AccessTokenHash", attributesToIgnoreByUpdate))
                {
                if (attributes.ContainsKey("AccessTokenHash"))
                    {
                    // Convert.FromBase64String throws FormatException on text that is not valid
                    // Base64, so a malformed attribute aborts the update of this entity.
                    entity.AccessTokenHash = Convert.FromBase64String(attributes["AccessTokenHash"]);
                    }
                else
                    {
                    // A missing hash attribute resets the stored hash to an empty byte array
                    // rather than leaving the previous value in place.
                    entity.AccessTokenHash = Convert.FromBase64String(string.Empty);
                    }
                }

            if (ExecuteAttributeMerge("ExpirationDateTime", attributesToIgnoreByUpdate))
                {
                if (attributes.ContainsKey("ExpirationDateTime"))
                    {
                    // The value is read as UTC; an XMI timestamp carrying an offset is converted,
                    // so the stored value may differ from the written clock time.
                    entity.ExpirationDateTime = XmlConvert.ToDateTime(attributes["ExpirationDateTime"], XmlDateTimeSerializationMode.Utc);
                    }
                else
                    {
                    // Unlike the other attributes, a missing expiration clears the value to null,
                    // which means the token has no expiration set.
                    entity.ExpirationDateTime = null;
                    }
                }

            if (ExecuteAttributeMerge("Name", attributesToIgnoreByUpdate))
                {
                if (attributes.ContainsKey("Name"))
                    {
                    entity.Name = attributes["Name"];
                    }
                else
                    {
                    // A missing name becomes an empty string, matching the default that
                    // GetAttributes supplies.
                    entity.Name = string.Empty;
                    }
                }

            if (ExecuteAttributeMerge("AccessTokenSalt", attributesToIgnoreByUpdate))
                {
                if (attributes.ContainsKey("AccessTokenSalt"))
                    {
                    entity.AccessTokenSalt = Convert.FromBase64String(attributes["AccessTokenSalt"]);
                    }
                else
                    {
                    // A missing salt resets the stored salt to an empty byte array, just as a
                    // missing hash does.
                    entity.AccessTokenSalt = Convert.FromBase64String(string.Empty);
                    }
                }
            }

        /// <summary>
        /// Reads the file stream reference of an access token.
        /// </summary>
        /// <remarks>This representation does not support references so this method does nothing.</remarks>
        public override void ReadFileStreamReference(AccessToken entity, XmlReader reader, ImportContext context)
            {
            }

        /// <summary>
        /// Updates file stream of the given access token.
        /// </summary>
        /// <remarks>This representation does not support references so this method does nothing.</remarks>
        public override void UpdateFileStream(AccessToken entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
            {
            }

        /// <summary>
        /// Update references for an access token givem name-value pairs and indication whether to remove references not defined in dictionary.
        /// </summary>
        /// <remarks>This representation does not support references so this method does nothing.</remarks>
        public override void UpdateReferences(AccessToken entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
            {
            }

        /// <summary>
        /// Reads all childen of access token.
        /// </summary>
        /// <param name="xmlReader">Reader to be used to read children.</param>
        /// <param name="entityIdentifier">EntityIdentifier for owner of child element/</param>
        /// <param name="xmiId">Xmi id of the child entity element if any.</param>
        /// <param name="uuid">Uuid of the child entity element if any.</param>
        /// <param name="ouid">Delivery/Original identifier of the child entity element if any.</param>
        /// <param name="cuid">Common identifier of the child entity element if any.</param>
        /// <param name="context">The context to be used for fire imports.</param>
        /// <param name="parentImportMode"> Current element import mode to be set on the parent element from which this entity is deserialized </param>
        /// <returns>State of the deserialization.</returns>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
            {
            // Only accept child entities given correct values
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
                {
                // Elements from other namespaces are left for the caller to handle instead of
                // raising an error.
                return ChildMergeState.Unhandled;
                }

            string entityType = GetEntityTypeName(xmlReader);

            if (entityType == null)
                {
                // A child element in the entities namespace must name its type; without one there
                // is nothing to create or merge.
                throw new ImportException("Child entity must provide a type name.");
                }

            EntityImportIdentifier elementIdentifier = null;
            if (xmlReader.LocalName == "ElementHierarchyAccess")
                {
                // In copy mode no existing child is looked up, so elementIdentifier stays null and
                // MergeOrCreateEntity creates a new child.
                if (context.Configuration.ImportMode != ImportMode.Copy)
                    {
                    MergeSingleChild(xmlReader, entityIdentifier, "ElementHierarchyAccess", entityType, xmiId, uuid, ouid, cuid, context, parentImportMode, ref elementIdentifier);
                    }

                // ElementHierarchyAccess is the only child collection; its merge result is
                // returned directly.
                return MergeOrCreateEntity(xmlReader, entityType, entityIdentifier, "ElementHierarchyAccess", elementIdentifier, context, parentImportMode);
                }

            return ChildMergeState.Unhandled;
            }

        /// <summary>
        /// Restores the owning link; only a DatabaseUser parent reached through
        /// PersonalAccessTokens is accepted, and any other parent is ignored.
        /// </summary>
        public override void SetParent(AccessToken entity, dynamic parent, string parentChildPropertyName, ImportContext context)
            {
            if (parent is DatabaseUser && parentChildPropertyName == "PersonalAccessTokens")
                {
                entity.DatabaseUser = (DatabaseUser) parent;
                }
            }

        /// <summary>
        /// Indicate whether representation supports unique identifing attributes.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
            {
            // Tokens carry no uuid, ouid or cuid, so matching cannot use unique identifiers.
            return false;
            }

        /// <summary>
        /// Updates uuid for an access token.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="uuid">Uuid to update.</param>
        /// <param name="context">The context to be used for fire imports.</param>
        /// <remarks>This representation does not support the concept of an uuid so this method does nothing.</remarks>
        public override void SetUuid(AccessToken entity, string uuid, ImportContext context)
            {
            }

        /// <summary>
        /// Gets the uuid.
        /// </summary>
        /// <remarks>This representation does not support the concept of an uuid, therefor the method always returns null.</remarks>
        public override string GetUuid(AccessToken entity, ImportContext context)
            {
            return null;
            }

        /// <summary>
        /// Updates ouid for an access token.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="ouid">Ouid to update.</param>
        /// <param name="context">The context to be used for fire imports.</param>
        /// <remarks>This representation does not support the concept of an ouid so this method does nothing.</remarks>
        public override void SetOuid(AccessToken entity, string ouid, ImportContext context)
            {
            }

        /// <summary>
        /// Gets the ouid.
        /// </summary>
        /// <remarks>This representation does not support the concept of an ouid, therefor the method always returns null.</remarks>
        public override string GetOuid(AccessToken entity, ImportContext context)
            {
            return null;
            }

        /// <summary>
        /// Updates cuid for an access token.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="cuid">Cuid to update.</param>
        /// <param name="context">The context to be used for fire imports.</param>
        /// <remarks>This representation does not support the concept of an cuid so this method does nothing.</remarks>
        public override void SetCuid(AccessToken entity, string cuid, ImportContext context)
            {
            }

        /// <summary>
        /// Gets the cuid. 
        /// </summary>
        /// <remarks>This representation does not support the concept of an cuid, therefor the method always returns null.</remarks>
        public override string GetCuid(AccessToken entity, ImportContext context)
            {
            return null;
            }

        /// <summary>
        /// Set whether an entity is a stub.
        /// </summary>
        /// <remarks>Stubs cannot be provided for repvestentations of sub typenames.</remarks>
        public override void SetIsStub(AccessToken entity, bool value, ImportContext context)
            {
            }

        /// <summary>
        /// Given a local name of an xml tag determine whether the representation corresponds to a type that is a child element.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
            {
            bool isChildEntity = false;
            if (localName == "ElementHierarchyAccess")
                {
                isChildEntity = true;
                }

            return isChildEntity;
            }

        /// <summary>
        /// Check if entity has same attribute values as given dictionary entries for access token.
        /// </summary>
        /// <param name="entity">The entity to check.</param>
        /// <param name="attributes">Dictionary with attibute name-value pairs.</param>
        /// <param name="context">The context to be used for fire imports.</param>
        public override bool CheckEqualityOnAttributes(AccessToken entity, Dictionary<string, string> attributes, ImportContext context)
            {
            // This must follow the same ignore rules and defaults as UpdateAttributes; otherwise
            // an entity just updated would compare unequal to its own input.
            var attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("AccessTokenHash", attributesToIgnoreByUpdate))
                {
                if (attributes.ContainsKey("AccessTokenHash"))
                    {
                    // A null array on the entity never equals the XMI value, not even an empty
                    // one, so a null hash still counts as a change.
                    if (entity.AccessTokenHash == null || !entity.AccessTokenHash.SequenceEqual(Convert.FromBase64String(attributes["AccessTokenHash"])))
                        {
                        return false;
                        }
                    }
                else if (entity.AccessTokenHash == null || !entity.AccessTokenHash.SequenceEqual(Convert.FromBase64String(string.Empty)))
                    {
                    return false;
                    }
                }

            if (ExecuteAttributeMerge("ExpirationDateTime", attributesToIgnoreByUpdate))
                {
                if (attributes.ContainsKey("ExpirationDateTime"))
                    {
                    // Both sides are nullable DateTime values; a null entity value differs from
                    // any parsed timestamp.
                    if (entity.ExpirationDateTime != XmlConvert.ToDateTime(attributes["ExpirationDateTime"], XmlDateTimeSerializationMode.Utc))
                        {
                        return false;
                        }
                    }
                else if (entity.ExpirationDateTime != null)
                    {
                    return false;
                    }
                }

            if (ExecuteAttributeMerge("Name", attributesToIgnoreByUpdate))
                {
                if (attributes.ContainsKey("Name"))
                    {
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

            if (ExecuteAttributeMerge("AccessTokenSalt", attributesToIgnoreByUpdate))
                {
                if (attributes.ContainsKey("AccessTokenSalt"))
                    {
                    if (entity.AccessTokenSalt == null || !entity.AccessTokenSalt.SequenceEqual(Convert.FromBase64String(attributes["AccessTokenSalt"])))
                        {
                        return false;
                        }
                    }
                else if (entity.AccessTokenSalt == null || !entity.AccessTokenSalt.SequenceEqual(Convert.FromBase64String(string.Empty)))
                    {
                    return false;
                    }
                }

            return true;
            }

        /// <summary>
        /// Check if entity has same reference values as given dictionary entries for access token.
        /// </summary>
        /// <returns>State of comparison. (Equal or not). Since this representation does not support references it always returns Equal.</returns>
        public override ComparisionState CheckEqualityOnReferences(AccessToken entity, Dictionary<string, string> references, ImportContext context)
            {
            return ComparisionState.Equal;
            }

        /// <summary>
        /// Tries to determine if the file stream references are equal without actually executing the file streams.
        /// If the comparasion can not be performed, awaiting resolution state is returned.
        /// </summary>
        /// <remarks>This representation does not support references so it always returns Equal.</remarks>
        public override ComparisionState PerformPreliminaryFileStreamCheck(AccessToken entity, XmlReader reader, ImportContext context)
            {
            return ComparisionState.Equal;
            }

        /// <summary>
        /// Executes and compares file stream for given access token.
        /// </summary>
        /// <remarks>This representation does not support file streams so it always return true.</remarks>
        public override bool CheckEqualityOnFileStreams(AccessToken entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
            {
            return true;
            }

        /// <summary>
        /// Filter attributes found in an xmi eleemnt that the export instance supports.
        /// </summary>
        /// <param name="xmlAttributes">Attributes read from xmi element.</param>
        /// <param name="context">The context to be used for fire imports.</param>
        /// <returns>Dictionary containing only supported attributes.</returns>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
            {
            // Hash, name and salt always get an entry, empty when absent, so later lookups find a
            // value; ExpirationDateTime is left out when absent so that null is kept.
            var attributes = new Dictionary<string, string>();
            if (xmlAttributes.ContainsKey("AccessTokenHash"))
                {
                attributes.Add("AccessTokenHash", xmlAttributes["AccessTokenHash"]);
                }
            else
                {
                attributes.Add("AccessTokenHash", string.Empty);
                }

            if (xmlAttributes.ContainsKey("ExpirationDateTime"))
                {
                attributes.Add("ExpirationDateTime", xmlAttributes["ExpirationDateTime"]);
                }

            if (xmlAttributes.ContainsKey("Name"))
                {
                attributes.Add("Name", xmlAttributes["Name"]);
                }
            else
                {
                attributes.Add("Name", string.Empty);
                }

            if (xmlAttributes.ContainsKey("AccessTokenSalt"))
                {
                attributes.Add("AccessTokenSalt", xmlAttributes["AccessTokenSalt"]);
                }
            else
                {
                attributes.Add("AccessTokenSalt", string.Empty);
                }

            return attributes;
            }

        /// <summary>
        /// Filter references found in an xmi eleemnt that the import instance supports.
        /// </summary>
        /// <returns>Empty dictionary since this representation does not support references.</returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
            {
            return new Dictionary<string, string>();
            }

        /// <summary>
        /// Reads children from the database fopr type of collection.
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
            {
            ReadElementHierarchyAccessChild(entityIdentifier, context);
            }

        /// <summary>
        /// Removes all children of access token from the database.
        /// </summary>
        /// <param name="entityIdentifier">EntityIdentifier to use for updating documented changes</param>
        /// <param name="context">Import context</param>
        /// <param name="replicationPoint">Document to be used for documenting changes</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
            {
            RemoveChildrenFromCollection("ElementHierarchyAccess", entityIdentifier, context, replicationPoint);
            }

        /// <summary>
        /// Parses one attribute value the same way UpdateAttributes does; it returns false for
        /// names outside GetAttributeNames.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out dynamic value)
            {
            value = null;
            if (attributeName == "AccessTokenHash")
                {
                value = Convert.FromBase64String(attributeValue);
                return true;
                }
            else if (attributeName == "ExpirationDateTime")
                {
                value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                return true;
                }
            else if (attributeName == "Name")
                {
                value = attributeValue;
                return true;
                }
            else if (attributeName == "AccessTokenSalt")
                {
                value = Convert.FromBase64String(attributeValue);
                return true;
                }
            else
                {
                return false;
                }
            }

        /// <summary>
        /// Gets names of references for an access token. 
        /// </summary>
        /// <returns>Empty due to not having references.</returns>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
            {
            return new List<string>();
            }

        /// <summary>
        /// Gets names of attributes for an access token.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
            {
            yield return "AccessTokenHash";
            yield return "ExpirationDateTime";
            yield return "Name";
            yield return "AccessTokenSalt";
            }

        /// <summary>
        /// Gets whether or not a removal is allowed.
        /// </summary>
        /// <param name="context">Import context</param>
        /// <returns>False for the personal access tokens collection, otherwise true.</returns>
        protected override bool IsRemoveOfChildAllowed(EntityIdentifier entityIdentifier, string collection, EntityImportIdentifier childEntityImportIdentifier, ImportContext context)
            {
            // Tokens in a user's PersonalAccessTokens collection are never removed during import;
            // removal from every other collection is allowed.
            return collection != "PersonalAccessTokens";
            }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
            {
            yield return "ElementHierarchyAccess";
            }

        public override void ResetRequiredReferences(AccessToken entity, ImportContext context)
            {
            }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
            {
            base.EnsureAttributeExists(attributes, context);
            }

        private void ReadElementHierarchyAccessChild(EntityIdentifier entityIdentifier, ImportContext context)
            {
            // Load is expected to return the token; a null token here would throw when
            // ElementHierarchyAccess is read.
            var item = EntityManager.Load<AccessToken>(entityIdentifier.Id, context).ElementHierarchyAccess;
            if (item != null)
                {
                // The single child is registered with its identifiers so that later merging can
                // match it against incoming XMI.
                context.ImportInformation.AddChildEntity(entityIdentifier, "ElementHierarchyAccess", new EntityImportIdentifier(item.GetType(), EntityManager.GetIdentifier(item, context), context.ElementHierarchyAccessImportInstance.GetUuid(item, context), context.ElementHierarchyAccessImportInstance.GetOuid(item, context), context.ElementHierarchyAccessImportInstance.GetCuid(item, context), context.ElementHierarchyAccessImportInstance.GetDevianceEntityIdentifier(item, context)));
                }
            }
        }
    }
