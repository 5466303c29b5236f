using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Import implementation for ReplicationPointEntity.
	/// </summary>
	public partial class ReplicationPointEntityImport : EntityImportBase<Entities.ReplicationPointEntity, ImportContext>
    {
        /// <summary>
        /// Updates the required references on the entity.
        /// </summary>
        /// <param name="entity">The entity instance that is to be updated.</param>
        /// <param name="entityId">The id of the entity that is to be updated.</param>
        /// <param name="oldId">XmiId or Uuid.</param>
        /// <param name="parentEntity">Parent entity identifier.</param>
        /// <param name="parentChildPropertyName">Property name in parent entity where this entity is to be added.</param>
        /// <param name="references">A collection of references to apply.</param>
        /// <param name="xmlReader">The xml reader.</param>
        /// <param name="elementImportMode">The element import mode.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        ///   <c>true</c> if all required references are set; otherwise, <c>false</c>.
        /// </returns>
        public override RequiredReferencesState UpdateRequiredReferences(Entities.ReplicationPointEntity entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
        	// This type has no required references, so it is always Complete.
        	return RequiredReferencesState.Complete;
        }

        /// <summary>
        /// Updates the attributes on the entity.  Any that are not provided, as defined by the entity manifest, should be set to their default values.
        /// </summary>
        /// <param name="entity">The entity instance that is to be updated.</param>
        /// <param name="attributes">The collection of attributes from the import document.</param>
        /// <param name="context">The context.</param>
        public override void UpdateAttributes(Entities.ReplicationPointEntity entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Check update mode for purposes of attribute merge
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);

            // An attribute listed as ignored by the update mode keeps its stored value.
            if (ExecuteAttributeMerge("EntityId", attributesToIgnoreByUpdate))
            {
                // A missing EntityId resets the stored value to 0, the same default GetAttributes
                // inserts.
                if (attributes.ContainsKey("EntityId"))
                    entity.EntityId = XmlConvert.ToInt64(attributes["EntityId"]);
                else
                    entity.EntityId = 0;
            }
		}

        /// <summary>
        /// Reads the file stream reference.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">The context.</param>
        public override void ReadFileStreamReference(Entities.ReplicationPointEntity entity, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Updates the file stream data.
        /// </summary>
        /// <param name="entity">The entity instance that is to be updated.</param>
        /// <param name="fileStreamColumnName">The file stream column name.</param>
        /// <param name="reader">The xml reader positioned on the filestream column element.</param>
        /// <param name="context">The context.</param>
        public override void UpdateFileStream(Entities.ReplicationPointEntity entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Updates references to the this entity in other entities.
        /// </summary>
        /// <param name="entity">The entity instance that is to be updated.</param>
        /// <param name="oldId">The old id value.</param>
        /// <param name="references">A collection of references to apply.</param>
        /// <param name="removeReferences">If <c>true</c> remove any unresolved importer references; otherwise <c>false</c>.</param>
        /// <param name="context">The context.</param>
        public override void UpdateReferences(Entities.ReplicationPointEntity entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }

        /// <summary>
        /// Merges a child element of this entity.
        /// </summary>
        /// <param name="xmlReader">The xml reader.</param>
        /// <param name="entityIdentifier">A structure that contains the Id, Uuid, Ouid and Cuid for this entity.</param>
        /// <param name="xmiId">The xmi id.</param>
        /// <param name="uuid">The uuid.</param>
        /// <param name="ouid">The original uuid.</param>
        /// <param name="cuid">The cancelled uuid.</param>
        /// <param name="context">The context.</param>
        /// <param name="parentImportMode">This parent's element import mode.</param>
        /// <returns>Returns <c>true</c> if the child was merged; otherwise, <c>false</c>.</returns>
        /// <exception cref="ImportException"></exception>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
			// Elements from another namespace are not entities of this model and are left to the
			// caller.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
				return ChildMergeState.NotMerged;
			// A type name is still required, so a child element without one aborts the import even
			// though no child is merged.
			string entityTypeName = GetEntityTypeName(xmlReader);
			// Thrown for any entity child element that has no type name.
			if (entityTypeName == null)
				throw new ImportException("Child entity must provide a type name.");
			// This type declares no child collections, so every name falls to the default case.
			switch (xmlReader.LocalName)
			{
				// Every child element is reported as not merged.
				default: 
					// The caller decides what to do with unmerged elements.
					return ChildMergeState.NotMerged;
			}
        }

        /// <summary>
        /// Sets this entity on the deferred parent entity
        /// </summary>
        /// <param name="entity">The entity instance that is to be updated.</param>
        /// <param name="parent">The parent entity.</param>
        /// <param name="parentChildPropertyName">Property name in parent entity where this entity is to be added.</param>
        /// <param name="context">The context.</param>
        public override void SetParent(Entities.ReplicationPointEntity entity, object parent, string parentChildPropertyName, ImportContext context)
        {
			// The parent is set only when both the type and the collection name match; any other
			// combination leaves the entity unchanged.
			if (parent is Entities.ReplicationPoint && parentChildPropertyName == "ReplicationPointEntities")
			{
                // The cast cannot fail because the type check above already passed.
                entity.ReplicationPoint = (Entities.ReplicationPoint)parent;
                // Return keeps the method clear for more parent kinds being tested after this one.
                return;
			}
        }

        /// <summary>
        /// Determines whether this entity import instance supports unique identifiers (Uuid, Ouid, Cuid, IsStub).
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>
        ///   <c>true</c> if this entity supports unique identifiers; otherwise, <c>false</c>
        /// </returns>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
			// This type has no Uuid, Ouid, Cuid or stub flag, so the matching methods below do
			// nothing or return null.
			return false;
        }

        /// <summary>
        /// Sets the UUID for the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="uuid">The UUID value.</param>
        /// <param name="context">A collection of information specific to the import process.</param>
        public override void SetUuid(Entities.ReplicationPointEntity entity, string uuid, ImportContext context)
        {
        }

        /// <summary>
        /// Gets the UUID value for the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">A collection of information specific to the import process.</param>
        /// <returns></returns>
        public override string GetUuid(Entities.ReplicationPointEntity entity, ImportContext context)
        {
        	// Always null because this type keeps no UUID; callers recording it get a null value.
        	return null;
        }

        /// <summary>
        /// Sets the OUID for the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="ouid">The OUID.</param>
        /// <param name="context">A collection of information specific to the import process.</param>
        public override void SetOuid(Entities.ReplicationPointEntity entity, string ouid, ImportContext context)
        {
        }

        /// <summary>
        /// Gets the ouid for the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">A collection of information specific to the import process.</param>
        /// <returns></returns>
        public override string GetOuid(Entities.ReplicationPointEntity entity, ImportContext context)
        {
        	// Always null because this type keeps no OUID.
        	return null;
        }

        /// <summary>
        /// Sets the cuid for the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="cuid">The cuid.</param>
        /// <param name="context">A collection of information specific to the import process.</param>
        public override void SetCuid(Entities.ReplicationPointEntity entity, string cuid, ImportContext context)
        {
        }

        /// <summary>
        /// Gets the cuid for the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">A collection of information specific to the import process.</param>
        /// <returns></returns>
        public override string GetCuid(Entities.ReplicationPointEntity entity, ImportContext context)
        {
        	// Always null because this type keeps no CUID.
        	return null;
        }

        /// <summary>
        /// Sets the value denoting whether the entity is a stub on the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="value">if set to <c>true</c> if the entity is a stub; otherwise,<c>false</c>.</param>
        /// <param name="context">A collection of information specific to the import process.</param>
        public override void SetIsStub(Entities.ReplicationPointEntity entity, bool value, ImportContext context)
        {
        }

        /// <summary>
        /// Determines if the local name provided is the name of a child collection.
        /// </summary>
        /// <param name="localName">The local name of the element tag.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
			// Stays false for every name, as this type declares no child collections.
			bool isCollection = false;
			// Only the default case exists, so no name counts as a child collection.
			switch (localName)
			{
				// Any name is treated as a plain element.
				default:
					// Leaves isCollection false.
					break;
			}
			// Always false.
			return isCollection;
        }

        /// <summary>
        /// Checks the equality of this entity against this entity instance on its attribute collection.
        /// </summary>
        /// <param name="entity">The entity instance that is to be checked for equality.</param>
        /// <param name="attributes">The collection of attributes from the import document.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        ///   <c>true</c> if equals; otherwise, <c>false</c>.
        /// </returns>
        public override bool CheckEqualityOnAttributes(Entities.ReplicationPointEntity entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Check update mode for purposes of attribute merge
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);

            // Ignored attributes are not compared, matching the rule UpdateAttributes applies.
            if (ExecuteAttributeMerge("EntityId", attributesToIgnoreByUpdate))
            {
                // A value in the document must equal the stored one; a missing value matches only
                // a stored 0.
                if (attributes.ContainsKey("EntityId"))
                {
                    // XmlConvert.ToInt64 throws on text that is not a valid 64-bit integer or is
                    // out of range, instead of returning false.
                    if (!entity.EntityId.Equals(XmlConvert.ToInt64(attributes["EntityId"])))
                        return false;
                }
                else
                {
                    // A missing EntityId matches only 0, the value UpdateAttributes would write.
                    if (!entity.EntityId.Equals(0))
                        return false;
                }
            }
    
            // Reached only when EntityId matches or is ignored by the update mode.
            return true;
		}

        /// <summary>
        /// Checks the equality of this entity against this entity instance on its parent reference collection.
        /// </summary>
        /// <param name="entity">The entity instance that is to be checked for equality.</param>
        /// <param name="references">A collection of references to check against.</param>
        /// <param name="context">A collection of information specific to the import process.</param>
        /// <returns>
        ///   <c>MatchState.Match</c> if references are equal; <c>MatchState.DeferredNoMatch</c> if we should check other entities; Otherwise, <c>MatchState.NoMatch</c>.
        /// </returns>
        public override ComparisionState CheckEqualityOnReferences(Entities.ReplicationPointEntity entity, Dictionary<string, string> references, ImportContext context)
        {
			// This type has no references, so there is nothing to compare.
			return ComparisionState.Comparable;
        }

        /// <summary>
        /// Prepares to check the equality of this entity against the entity instance on its filestream column.
        /// </summary>
        /// <param name="entity">The entity instance that is to be checked for equality.</param>
        /// <param name="reader">The xml reader positioned on the filestream column element.</param>
        /// <param name="context">A collection of information specific to the import process.</param>
        /// <returns>If preparation succeeds, returns <c>true</c>; otherwise, <c>false</c>.</returns>
        public override ComparisionState PerformPreliminaryFileStreamCheck(Entities.ReplicationPointEntity entity, XmlReader reader, ImportContext context)
        {
			// No file stream columns need preparing.
			return ComparisionState.Comparable;
        }

        /// <summary>
        /// Checks the equality of this entity against the entity instance on its filestream column.
        /// </summary>
        /// <param name="entity">The entity instance that is to be checked for equality.</param>
        /// <param name="fileStreamColumnName">The file stream column name.</param>
        /// <param name="reader">The xml reader positioned on the filestream column element.</param>
        /// <param name="context">A collection of information specific to the import process.</param>
        /// <returns>Returns <c>true</c> if filestream columns are equal; otherwise, <c>false</c>.</returns>
        public override bool CheckEqualityOnFileStreams(Entities.ReplicationPointEntity entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
			// With no file stream columns there is nothing that could differ.
			return true;
        }

        /// <summary>
        /// Extracts the inherited attribute collection and the new attribute collection from the XML.
        /// </summary>
        /// <param name="xmlAttributes">The XML attributes.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // A new dictionary keeps the caller's collection unchanged.
            Dictionary<string, string> attributes = new Dictionary<string, string>();
			// EntityId is always present in the result, from the document or as the default below.
			if (xmlAttributes.ContainsKey("EntityId"))
            {
                // The raw text is kept and parsed only when compared or applied.
                attributes.Add("EntityId", xmlAttributes["EntityId"]);
            }
            else
            {
                // The default is written as the text "0" so that it parses back to 0 and matches
                // the reset in UpdateAttributes.
                attributes.Add("EntityId", XmlConvert.ToString(0));
            }
            // Always holds exactly one key, EntityId.
            return attributes;
        }

        /// <summary>
        /// Extracts the inherited reference collection and the new reference collection from the XML.
        /// </summary>
        /// <param name="xmlReferences">The XML references.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // This type has no references, so the result is always empty.
            Dictionary<string, string> references = new Dictionary<string, string>();
			// Returned as a new empty dictionary rather than null, so callers can enumerate it
			// safely.
			return references;
        }

        /// <summary>
        /// Saves the child entities information on an absent child entity if does not already exist in the cache.
        /// This information is used later to determine related entities to export when exporting a storage revision.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
		}

        /// <summary>
        /// Removes the child entities of this entity.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="replicationPoint">The data referenced by entityIdentifier.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
		}

        /// <summary>
        /// Tries the get value given an XML attribute name and value, in the implemented type.
        /// Used to convert String typed XML attribute values into the corresponding entity property value.
        /// This is useful for resolving URI-typed attribute values, which need type information to resolve to entity identifiers.
        /// </summary>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="attributeValue">The attribute value.</param>
        /// <param name="context">The context.</param>
        /// <param name="value">The value as the implemented type.</param>
        /// <returns>Returns true if value is returned, false if default is returned.</returns>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // Cleared first because the out parameter must be assigned on every path.
            value = null;
            // EntityId is the only attribute this type converts.
            switch (attributeName)
            {
                // Uses the same conversion as UpdateAttributes.
                case "EntityId":
					// Text that is not a valid 64-bit integer throws instead of returning false.
					value = XmlConvert.ToInt64(attributeValue);
                    // A parsed EntityId is reported as found.
                    return true;
				// Every other name is unknown here, since there is no inherited importer to ask.
				default:
					// Returns false with value left null.
					return false;
			}
        }

        /// <summary>
        /// Gets the name of each reference property on the entity implementing this interface regardless of whether or not they are set.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override System.Collections.Generic.IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // This type declares no reference properties.
            return new List<string>();
        }

        /// <summary>
        /// Gets the name of each attribute property on the entity implementing this interface regardless of whether or not they are set.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override System.Collections.Generic.IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // The only attribute this type defines; it must match the name used in
            // UpdateAttributes and TryGetValue.
            yield return "EntityId";
        }

        /// <summary>
        /// Returns the names of all single-value child Collections of this entity.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override System.Collections.Generic.IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // This type declares no single-value child collections.
            return new List<string>();
        }

        /// <summary>
        /// Resets the required references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        public override void ResetRequiredReferences(Entities.ReplicationPointEntity entity, ImportContext context)
        {
		}

        /// <summary>
        /// Ensures that the required attribute exists in this dictionary and that its value is not null.
        /// </summary>
        /// <param name="attributes">The attributes.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // No attributes are required beyond what the base check enforces.
            base.EnsureAttributeExists(attributes, context);
        }

    }
}
