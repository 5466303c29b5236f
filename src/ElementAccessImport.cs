using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport {
    /// <summary>
    /// Class ElementAccessImport
    /// </summary>
    public class ElementAccessImport : EntityImportBase<ElementAccess, ImportContext>
    {
		/// <summary>
        /// Updates the required references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityId">The entity identifier.</param>
        /// <param name="oldId">The old identifier.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="parentChildPropertyName">Name of the parent child property.</param>
        /// <param name="references">The references.</param>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="elementImportMode">The element import mode.</param>
        /// <param name="context">The context.</param>
        /// <returns>RequiredReferencesState.</returns>
        public override RequiredReferencesState UpdateRequiredReferences(ElementAccess entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			// Stays null when the record carries no "Element" reference, so the assignment below
			// clears any element the entity held before.
			IElement newElement = null;
            if (references.ContainsKey("Element"))
			{
				string oldElementId = references["Element"];

				// When the base check rejects the reference, the method reports Resolved without
				// assigning the element, so the entity keeps whatever element it already had.
				if (!this.CheckReferenceIsValid(entity, entityId, oldId, oldElementId, parentEntity, references, context))
				{
					return RequiredReferencesState.Resolved;
				}

				// The reference holds the identifier from the exported file; it must be mapped to
				// the entity created or merged in this import before it can be assigned.
				newElement = context.IElementImportInstance.QueryNewEntityForOldId(oldElementId, context);
				// The referenced element has not been imported yet, so this record is parked in
				// the context and retried later. It returns NotResolvable and leaves the entity's
				// element unchanged.
				if (newElement == null)
				{
					context.AddDependentUnsavedEntity(oldElementId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
					return RequiredReferencesState.NotResolvable;
				}

                // Once the element resolves, a parked entry left by an earlier failed attempt is
                // dropped so the record is not processed twice.
                context.RemoveDependentUnsavedEntityIfExists(oldElementId, oldId, parentEntity, xmlReader);
			}
            // Reached only when the reference was resolved or is absent; in the absent case the
            // element becomes null.
            entity.Element = newElement;

            return RequiredReferencesState.Resolved;
		}
		
		/// <summary>
        /// Updates the attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="attributes">The attributes.</param>
        /// <param name="context">The context.</param>
        public override void UpdateAttributes(ElementAccess entity, Dictionary<string, string> attributes, ImportContext context)
		{
			IList<string> ignoreAttributeList = GetAttributesToIgnoreByUpdate(entity, context);
            // The value is applied only when merging is enabled for it and the file supplies it. A
            // missing attribute leaves the current date unchanged rather than resetting it.
            if (this.ExecuteAttributeMerge("AccessDateTime", ignoreAttributeList) && attributes.ContainsKey("AccessDateTime"))
			{
				// The value is read as UTC so it matches CheckEqualityOnAttributes and
				// TryGetValue; a different mode here would make merge comparisons report changes
				// that are not there.
				entity.AccessDateTime = XmlConvert.ToDateTime(attributes["AccessDateTime"], XmlDateTimeSerializationMode.Utc);
			}
		}
		
		/// <summary>
        /// Reads the file stream reference.
        /// </summary>
        /// <param name="entity">This entity.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">The context.</param>
        public override void ReadFileStreamReference(ElementAccess entity, XmlReader reader, ImportContext context)
		{
		}
		
		/// <summary>
        /// Updates the file stream.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="fileStreamColumnName">Name of the file stream column.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">The context.</param>
        public override void UpdateFileStream(ElementAccess entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
		}
		
		/// <summary>
        /// Updates the references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="oldId">The old identifier.</param>
        /// <param name="references">The references.</param>
        /// <param name="removeReferences">if set to <c>true</c> [remove references].</param>
        /// <param name="context">The context.</param>
        public override void UpdateReferences(ElementAccess entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
		}
		
		/// <summary>
        /// Merges the child element.
        /// </summary>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="xmiId">The xmi identifier.</param>
        /// <param name="uuid">The UUID.</param>
        /// <param name="ouid">The ouid.</param>
        /// <param name="cuid">The cuid.</param>
        /// <param name="context">The context.</param>
        /// <param name="parentImportMode"> </param>
        /// <returns>ChildMergeState.</returns>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			// Child elements outside the entities namespace are passed over, but are still
			// reported as processed so the reader moves past them.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				// xml children not supported.
				return ChildMergeState.Processed;
			}
			
			
			// The type name is required even though no child kinds are handled below. A child in
			// the entities namespace without one aborts the import.
			string entityType = base.GetEntityTypeName(xmlReader);
			if (entityType == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}
			
			// This type declares no child entities, so every typed child falls through and is
			// treated as processed.
			switch (xmlReader.LocalName)
			{
			}
			return ChildMergeState.Processed;
		}
		
		/// <summary>
        /// Sets the parent.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="parentChildPropertyName">Name of the parent child property.</param>
        /// <param name="context">The context.</param>
        public override void SetParent(ElementAccess entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			// The parent link is set only for the "ElementAccesses" collection of an
			// ElementAccessHistory; any other parent or property name leaves the entity untouched.
			if (parent is ElementAccessHistory && parentChildPropertyName == "ElementAccesses") {
				entity.ElementAccessHistory = ((ElementAccessHistory) parent);
			}
		}

		/// <summary>
        /// Determines whether [supports unique identifiers] [the specified context].
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns><c>true</c> if [supports unique identifiers] [the specified context]; otherwise, <c>false</c>.</returns>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return true;
		}
		
		/// <summary>
        /// Sets the UUID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="uuid">The UUID.</param>
        /// <param name="context">The context.</param>
        public override void SetUuid(ElementAccess entity, string uuid, ImportContext context)
		{
			// XmlConvert.ToGuid throws a FormatException on a malformed value, so a bad identifier
			// in the file stops the import of this record.
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}

		/// <summary>
        /// Gets the UUID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>System.String.</returns>
        public override string GetUuid(ElementAccess entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		/// <summary>
        /// Sets the ouid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="ouid">The ouid.</param>
        /// <param name="context">The context.</param>
        public override void SetOuid(ElementAccess entity, string ouid, ImportContext context)
		{
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}

		/// <summary>
        /// Gets the ouid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>System.String.</returns>
        public override string GetOuid(ElementAccess entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		/// <summary>
        /// Sets the cuid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="cuid">The cuid.</param>
        /// <param name="context">The context.</param>
        public override void SetCuid(ElementAccess entity, string cuid, ImportContext context)
		{
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}

		/// <summary>
        /// Gets the cuid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>System.String.</returns>
        public override string GetCuid(ElementAccess entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}
		
		/// <summary>
        /// Sets the is stub.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        /// <param name="context">The context.</param>
        public override void SetIsStub(ElementAccess entity, bool value, ImportContext context)
		{
			entity.Stub = value;
		}

		/// <summary>
        /// Determines whether [is XMI child element] [the specified local name].
        /// </summary>
        /// <param name="localName">Name of the local.</param>
        /// <param name="context">The context.</param>
        /// <returns><c>true</c> if [is XMI child element] [the specified local name]; otherwise, <c>false</c>.</returns>
        public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			switch (localName)
			{
			}
			return false;
		}
		
		/// <summary>
        /// Checks the equality on attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="attributes">The attributes.</param>
        /// <param name="context">The context.</param>
        /// <returns><c>true</c> if the attributes are equal, <c>false</c> otherwise.</returns>
        public override bool CheckEqualityOnAttributes(ElementAccess entity, Dictionary<string, string> attributes, ImportContext context)
		{
			IList<string> ignoreAttributeList = GetAttributesToIgnoreByUpdate(entity, context);
            // This mirrors UpdateAttributes. An absent or ignored attribute counts as equal, so
            // the comparison agrees with what a merge would actually change.
            if (this.ExecuteAttributeMerge("AccessDateTime", ignoreAttributeList) && attributes.ContainsKey("AccessDateTime") && (entity.AccessDateTime != XmlConvert.ToDateTime(attributes["AccessDateTime"], XmlDateTimeSerializationMode.Utc)))
			{
				return false;
			}
			
			return true;
		}
		
		/// <summary>
        /// Checks the equality on references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="references">The references.</param>
        /// <param name="context">The context.</param>
        /// <returns>ComparisionState.</returns>
        public override ComparisionState CheckEqualityOnReferences(ElementAccess entity, Dictionary<string, string> references, ImportContext context)
		{
			// Each reference state must match the other: a reference in the file with no element
			// on the entity is unequal, and an element on the entity with no reference in the file
			// is unequal.
			if (references.ContainsKey(("Element")))
			{
				if (entity.Element == null) 
				{
					return ComparisionState.Unequal;
				}
			
				string oldElementId = references["Element"];
				// A reference whose value is null is treated as equal once the entity has an
				// element; only a non-null identifier is compared.
				if (oldElementId != null)
				{
					IElement elementEntity = context.IElementImportInstance.QueryNewEntityForOldId(oldElementId, context);
					// The target has not been imported yet, so the result is undecided rather than
					// unequal, and the comparison can be repeated later.
					if (elementEntity == null)
					{
						return ComparisionState.StillNotResolved;
					}
				
					// Elements are compared by database identifier of the imported element, not by
					// the identifier in the file.
					if (entity.Element.Id != elementEntity.Id)
					{
						return ComparisionState.Unequal;
					}
				}
			}
			else if (entity.Element != null)
			{
				return ComparisionState.Unequal;
			}
			
			return ComparisionState.Equal;
		}
		
		/// <summary>
        /// Performs the preliminary file stream check.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">The context.</param>
        /// <returns>ComparisionState.</returns>
        public override ComparisionState PerformPreliminaryFileStreamCheck(ElementAccess entity, XmlReader reader, ImportContext context)
		{
			return ComparisionState.Equal;
		}
		
		/// <summary>
        /// Checks the equality on file streams.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="fileStreamColumnName">Name of the file stream column.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">The context.</param>
        /// <returns><c>true</c> if the file streams are equal, <c>false</c> otherwise.</returns>
        public override bool CheckEqualityOnFileStreams(ElementAccess entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			return true;
		}
		
		/// <summary>
        /// Gets the attributes.
        /// </summary>
        /// <param name="xmlAttributes">The XML attributes.</param>
        /// <param name="context">The context.</param>
        /// <returns>Dictionary&lt;System.String, System.String&gt;.</returns>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			// Only "AccessDateTime" is copied. No default is added when it is absent, so a missing
			// value is left unchanged during update.
			Dictionary<string, string> attributes = new Dictionary<string, string>();
			
			if (xmlAttributes.ContainsKey("AccessDateTime"))
			{
				attributes.Add("AccessDateTime", xmlAttributes["AccessDateTime"]);
			}
			return attributes;
		}
		
		/// <summary>
        /// Gets the references.
        /// </summary>
        /// <param name="xmlReferences">The XML references.</param>
        /// <param name="context">The context.</param>
        /// <returns>Dictionary&lt;System.String, System.String&gt;.</returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			Dictionary<string, string> references = new Dictionary<string, string>();
			
			if (xmlReferences.ContainsKey("Element"))
			{
				references.Add("Element", xmlReferences["Element"]);
			}
			return references;
		}
		
		/// <summary>
        /// Reads the child entities.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The context.</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
		}
		
		/// <summary>
        /// Removes the children.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The context.</param>
        /// <param name="replicationPoint">The replication point.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
		}

		/// <summary>
        /// Tries the get value.
        /// </summary>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="attributeValue">The attribute value.</param>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if the attribute is known; otherwise, <c>false</c>.</returns>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			// Unknown attribute names return false with a null value.
			value = null;
            switch (attributeName)
			{
                case "AccessDateTime":
                    value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                    return true;
			}
			return false;
		}

		/// <summary>
        /// Gets the reference names.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>IEnumerable&lt;System.String&gt;.</returns>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
            yield return "Element";
        }

		/// <summary>
        /// Gets the attribute names.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>IEnumerable&lt;System.String&gt;.</returns>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
            yield return "AccessDateTime";
		}

        /// <summary>
        /// Gets the single child collection names.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>IEnumerable&lt;System.String&gt;.</returns>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

		/// <summary>
        /// Resets the required references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        public override void ResetRequiredReferences(ElementAccess entity, ImportContext context)
		{
			// Clearing the element detaches the required reference; UpdateRequiredReferences sets
			// it again on the next pass.
			entity.Element = null;
		}

		/// <summary>
        /// Ensures the attribute exists.
        /// </summary>
        /// <param name="attributes">The attributes.</param>
        /// <param name="context">The context.</param>
        public override void EnsureAttributeExists(System.Collections.Generic.Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}
        }
}
