using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// This class implements the import of SystemTemplateUpdate objects.
	/// </summary>
	public class SystemTemplateUpdateImport : EntityImportBase<SystemTemplateUpdate, ImportContext>
	{
		/// <summary>
		/// Updates the references to other entities for the given entity.
		/// </summary>
		/// <param name="entity">The entity for which references needs to be updated.</param>
		/// <param name="entityId">The identifier of the given entity.</param>
		/// <param name="oldId">The old Id of the given entity.</param>
		/// <param name="parentEntity">The parent entity of the given entity, or null if a parent entity is not available.</param>
		/// <param name="parentChildPropertyName">The name of the child collection on the parent entity, which references the given entity, or null if a parent entity is not available..</param>
		/// <param name="references">The list of references of the given entity.</param>
		/// <param name="xmlReader">The XmlReader that is used to read the entity.</param>
		/// <param name="elementImportMode">The import mode to be applied when importing the given instance, in particular if a merge of existing element is neccessary.</param>
		/// <param name="context">The context information that is needed during the import of the entity.</param>
		/// <returns>Success if all required references contain non-null values, Failure otherwise.</returns>
		public override RequiredReferencesState UpdateRequiredReferences(SystemTemplateUpdate entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			// This stays null when the file holds no DevelopmentTemplate reference, so the
			// assignment at the end then clears any existing template.
			DevelopmentTemplate developmentTemplate = null;
			if (references.ContainsKey("DevelopmentTemplate"))
			{
				string referencedEntityId = references["DevelopmentTemplate"];
				// When the reference fails the check, the method still returns Success and leaves
				// the entity's DevelopmentTemplate as it was.
				if (!CheckReferenceIsValid(entity, entityId, oldId, referencedEntityId, parentEntity, references, context))
				{
					return RequiredReferencesState.Success;
				}
				// The id in the file is an old XmiId, and it maps to an entity only after the
				// template itself has been imported.
				developmentTemplate = context.DevelopmentTemplateImportInstance.QueryNewEntityForOldId(referencedEntityId, context);
				if (developmentTemplate == null)
				{
					// The template is not imported yet, so this entity is queued as waiting on it,
					// and Failure tells the caller to retry once the template exists.
					context.AddDependentUnsavedEntity(referencedEntityId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
					return RequiredReferencesState.Failure;
				}
				// The template has now resolved, so any earlier queued entry for this pair is
				// dropped and the entity is not processed again.
				context.RemoveDependentUnsavedEntityIfExists(referencedEntityId, oldId, parentEntity, xmlReader);
			}
			entity.DevelopmentTemplate = developmentTemplate;
			return RequiredReferencesState.Success;
		}

		/// <summary>
		/// Updates the primitive properties for the given entity.
		/// </summary>
		/// <param name="entity">The entity for which primitive properties needs to be updated.</param>
		/// <param name="attributes">The list of attributes of the given entity.</param>
		/// <param name="context">The context information that is needed during the import of the entity.</param>
		public override void UpdateAttributes(SystemTemplateUpdate entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// Attributes listed for this update are skipped by ExecuteAttributeMerge, so their
			// stored values are kept.
			IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge("TemplateContent", attributesToIgnore))
			{
				if (attributes.ContainsKey("TemplateContent"))
				{
					// This throws FormatException when the attribute is not valid Base64.
					entity.TemplateContent = Convert.FromBase64String(attributes["TemplateContent"]);
				}
				else
				{
					// Decoding the empty string gives a zero-length array rather than null, so a
					// missing attribute clears the content.
					entity.TemplateContent = Convert.FromBase64String(string.Empty);
				}
			}
			if (ExecuteAttributeMerge("TemplateName", attributesToIgnore))
			{
				if (attributes.ContainsKey("TemplateName"))
				{
					entity.TemplateName = attributes["TemplateName"];
				}
				else
				{
					// A missing TemplateName becomes the empty string, the same default that
					// GetAttributes and CheckEqualityOnAttributes use.
					entity.TemplateName = string.Empty;
				}
			}
		}

		/// <summary>
		/// Reads the FileStream.
		/// </summary>
		/// <param name="entity">The entity for which the FileStream needs to be updated.</param>
		/// <param name="reader">The XmlReader that is used to read the entity.</param>
		/// <param name="context">The context information that is needed during the import of the entity.</param>
		public override void ReadFileStreamReference(SystemTemplateUpdate entity, XmlReader reader, ImportContext context)
		{
		}

		/// <summary>
		/// Updates the given FileStream.
		/// </summary>
		/// <param name="entity">The entity for which the FileStream needs to be updated.</param>
		/// <param name="fileStreamColumnName">The name of the column to be updated, specifying the FileStream.</param>
		/// <param name="reader">The XmlReader that is used to read the entity.</param>
		/// <param name="context">The context information that is needed during the import of the entity.</param>
		public override void UpdateFileStream(SystemTemplateUpdate entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
		}

		/// <summary>
		/// Updates the non-required references for the given entity.
		/// </summary>
		/// <param name="entity">The entity for which the references needs to be updated.</param>
		/// <param name="oldId">The old Id of the given entity.</param>
		/// <param name="references">The list of references of the given entity.</param>
		/// <param name="removeReferences">Whether or not to remove references.</param>
		/// <param name="context">The context information that is needed during the import of the entity.</param>
		public override void UpdateReferences(SystemTemplateUpdate entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
		}

		/// <summary>
		/// Merges a given child entity element.
		/// </summary>
		/// <param name="xmlReader">The XmlReader that is used to read the child entity.</param>
		/// <param name="entityIdentifier">The member entities identifier that contains type, Uuid and Id of the given child entity.</param>
		/// <param name="xmiId">The XmiId of the given child entity.</param>
		/// <param name="uuid">The Uuid of the given child entity.</param>
		/// <param name="ouid">The Ouid of the given child entity.</param>
		/// <param name="cuid">The Cuid of the given child entity.</param>
		/// <param name="context">The context information that is needed during the import of the entity.</param>
		/// <param name="parentImportMode">The import mode to be applied when importing the given instance, in particular if a merge of detected changes is neccessary.</param>
		/// <returns>The merge state. Returns Merged or Removed if a child element was found and merged or removed, otherwise NoSuchChild.</returns>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			// Elements from other namespaces are not entity children, so they are reported as
			// NoSuchChild rather than rejected.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.NoSuchChild;
			}
			if (GetEntityTypeName(xmlReader) == null)
			{
				// An entity element in the entities namespace without a type name is malformed,
				// and the import stops here.
				throw new ImportException("Child entity must provide a type name.");
			}
			// This type has no child collections, so every child element ends here as NoSuchChild.
			return ChildMergeState.NoSuchChild;
		}

		/// <summary>
		/// Sets the parent entity of the given type and the specified collection name on a given entity.
		/// </summary>
		/// <param name="entity">The entity whose parent is to be set.</param>
		/// <param name="parent">The parent entity which is to be set.</param>
		/// <param name="parentChildPropertyName">The name of the parent children collection the given entity is part of.</param>
		/// <param name="context">The context information that is needed during the import of the entity.</param>
		public override void SetParent(SystemTemplateUpdate entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			// The parent is taken only for the "SystemTemplateUpdates" collection that the
			// exporter uses in AddMarkedChildEntity; any other parent or collection name is
			// ignored.
			if (parent is Update && parentChildPropertyName == "SystemTemplateUpdates")
			{
				entity.Update = (Update) parent;
			}
		}

		/// <summary>
		/// Signals if the current entity type supports unique identifiers.
		/// </summary>
		/// <param name="context">The context information that is needed during the import of the entity.</param>
		/// <returns>True if no identifiers are supported (the default), or false if unique identifiers are supported.</returns>
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			// This returns true, so the Uuid, Ouid and Cuid setters below are used for this type.
			return true;
		}

		/// <summary>
		/// Sets the Uuid of the given entity to the given value.
		/// </summary>
		/// <param name="entity">The entity whose Uuid is to be set.</param>
		/// <param name="uuid">The Uuid of the given entity.</param>
		/// <param name="context">The context information that is needed during the import of the entity.</param>
		public override void SetUuid(SystemTemplateUpdate entity, string uuid, ImportContext context)
		{
			// XmlConvert.ToGuid throws FormatException on a malformed value.
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}

		/// <summary>
		/// Gets the Uuid of the given entity.
		/// </summary>
		/// <param name="entity">The entity whose Uuid is to be fetched.</param>
		/// <param name="context">The context information that is needed during the import of the entity.</param>
		/// <returns>The Uuid string.</returns>
		public override string GetUuid(SystemTemplateUpdate entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		/// <summary>
		/// Sets the Ouid of the given entity to the given value.
		/// </summary>
		/// <param name="entity">The entity whose Ouid is to be set.</param>
		/// <param name="ouid">The Ouid of the given entity.</param>
		/// <param name="context">The context information that is needed during the import of the entity.</param>
		public override void SetOuid(SystemTemplateUpdate entity, string ouid, ImportContext context)
		{
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}

		/// <summary>
		/// Gets the Ouid of the given entity.
		/// </summary>
		/// <param name="entity">The entity whose Ouid is to be fetched.</param>
		/// <param name="context">The context information that is needed during the import of the entity.</param>
		/// <returns>The Ouid string.</returns>
		public override string GetOuid(SystemTemplateUpdate entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		/// <summary>
		/// Sets the Cuid of the given entity to the given value.
		/// </summary>
		/// <param name="entity">The entity whose Cuid is to be set.</param>
		/// <param name="cuid">The Cuid of the given entity.</param>
		/// <param name="context">The context information that is needed during the import of the entity.</param>
		public override void SetCuid(SystemTemplateUpdate entity, string cuid, ImportContext context)
		{
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}

		/// <summary>
		/// Gets the Cuid of the given entity.
		/// </summary>
		/// <param name="entity">The entity whose Cuid is to be fetched.</param>
		/// <param name="context">The context information that is needed during the import of the entity.</param>
		/// <returns>The Cuid string.</returns>
		public override string GetCuid(SystemTemplateUpdate entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		/// <summary>
		/// Sets the 'IsStub' flag of the given entity to the given value.
		/// </summary>
		/// <param name="entity">The entity whose stub flag is to be set.</param>
		/// <param name="value">if set to <c>true</c> [value].</param>
		/// <param name="context">The context information that is needed during the import of the entity.</param>
		public override void SetIsStub(SystemTemplateUpdate entity, bool value, ImportContext context)
		{
			entity.Stub = value;
		}

		/// <summary>
		/// Checks whether the tag provided with the given localName is a child element of the current XmiTag or not
		/// </summary>
		/// <returns>Always false, as this entity has no child elements.</returns>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			return false;
		}

		/// <summary>
		/// Checks whether the given entity in the database is equal to the one created by the import process based on its primitive properties.
		/// </summary>
		/// <param name="entity">The entity which was created based on the import file data.</param>
		/// <param name="attributes">The list of attributes of the given entity.</param>
		/// <param name="context">The context information that is needed during the import of the entity.</param>
		/// <returns>True if all values are equal, else false</returns>
		public override bool CheckEqualityOnAttributes(SystemTemplateUpdate entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// This uses the same ignore list as UpdateAttributes, so ignored attributes cannot
			// make an entity count as unequal.
			IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge("TemplateContent", attributesToIgnore))
			{
				if (attributes.ContainsKey("TemplateContent"))
				{
					// The content is compared byte by byte, because array equality would compare
					// references only; a stored null never counts as equal.
					if (entity.TemplateContent == null || !entity.TemplateContent.SequenceEqual(Convert.FromBase64String(attributes["TemplateContent"])))
					{
						return false;
					}
				}
				else if (entity.TemplateContent == null || !entity.TemplateContent.SequenceEqual(Convert.FromBase64String(string.Empty)))
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge("TemplateName", attributesToIgnore))
			{
				if (attributes.ContainsKey("TemplateName"))
				{
					// Ordinal string comparison; a stored null never equals the value from the
					// file.
					if (entity.TemplateName != attributes["TemplateName"])
					{
						return false;
					}
				}
				else if (entity.TemplateName != string.Empty)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Checks whether the given entity in the database is equal to the one created by the import process based on its references.
		/// </summary>
		/// <param name="entity">The entity which was created based on the import file data.</param>
		/// <param name="references">The list of references of the given entity.</param>
		/// <param name="context">The context information that is needed during the import of the entity.</param>
		/// <returns>EquivalenceCanBeProven if all References are equal, NoEquivalenceCanBeProvenBecauseAMemberIsNull if single required member could be loaded yet, NoEquivalenceCanBeProven if references are not equal</returns>
		public override ComparisionState CheckEqualityOnReferences(SystemTemplateUpdate entity, Dictionary<string, string> references, ImportContext context)
		{
			if (references.ContainsKey("DevelopmentTemplate"))
			{
				// The file names a template but the stored entity has none, so no match is
				// possible.
				if (entity.DevelopmentTemplate == null)
				{
					return ComparisionState.NoEquivalenceCanBeProven;
				}
				string referenceXmiReference = references["DevelopmentTemplate"];
				if (referenceXmiReference != null)
				{
					// The comparison uses the new entity mapped from the old XmiId, because ids in
					// the file are not database ids.
					DevelopmentTemplate referenceEntity = context.DevelopmentTemplateImportInstance.QueryNewEntityForOldId(referenceXmiReference, context);
					if (referenceEntity == null)
					{
						// The template is not imported yet, so the outcome is deferred instead of
						// being reported as a mismatch.
						return ComparisionState.NoEquivalenceCanBeProvenBecauseAMemberIsNull;
					}
					// Database Ids are compared, not object references.
					if (entity.DevelopmentTemplate.Id != referenceEntity.Id)
					{
						return ComparisionState.NoEquivalenceCanBeProven;
					}
				}
			}
			else if (entity.DevelopmentTemplate != null)
			{
				return ComparisionState.NoEquivalenceCanBeProven;
			}
			return ComparisionState.EquivalenceCanBeProven;
		}

		/// <summary>
		/// Performs a preliminary check by comparing file streams, to check if the entity in the database is equal to the import entity.
		/// </summary>
		/// <param name="entity">The entity which was created based on the import file data.</param>
		/// <param name="reader">The XmlReader that is used to read the entity.</param>
		/// <param name="context">The context information that is needed during the import of the entity.</param>
		/// <returns>EquivalenceCanBeProven if all file streams are equal, NoEquivalenceCanBeProvenBecauseAMemberIsNull if single required member could be loaded yet, NoEquivalenceCanBeProven if file streams are not equal</returns>
		public override ComparisionState PerformPreliminaryFileStreamCheck(SystemTemplateUpdate entity, XmlReader reader, ImportContext context)
		{
			return ComparisionState.EquivalenceCanBeProven;
		}

		/// <summary>
		/// Checks whether the given entity in the database is equal to the one created by the import process based on its FileStreams.
		/// </summary>
		/// <param name="entity">The entity which was created based on the import file data.</param>
		/// <param name="fileStreamColumnName">The name of the column to be updated, specifying the FileStream.</param>
		/// <param name="reader">The XmlReader that is used to read the entity.</param>
		/// <param name="context">The context information that is needed during the import of the entity.</param>
		/// <returns>True if all file streams are equal, else false</returns>
		public override bool CheckEqualityOnFileStreams(SystemTemplateUpdate entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			return true;
		}

		/// <summary>
		/// Provides all primitive properties of the given entity that should be fetched for equality check (default would be all).
		/// Derived classes can overwrite this method to return either all primitive properties but those that should be ignored or only those that are explicitly needed.
		/// </summary>
		/// <param name="xmlAttributes">The list of XmlAttributes of the given entity.</param>
		/// <param name="context"> The context information that is needed during the import of the entity.</param>
		/// <returns>A modified list of attributes of the given entity.</returns>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			// Missing attributes are filled with the empty string, so later merge and equality
			// steps always find both keys.
			Dictionary<string, string> modifiedAttributes = new Dictionary<string, string>();
			if (xmlAttributes.ContainsKey("TemplateContent"))
			{
				modifiedAttributes.Add("TemplateContent", xmlAttributes["TemplateContent"]);
			}
			else
			{
				// An empty string decodes to a zero-length array, the same default
				// UpdateAttributes stores.
				modifiedAttributes.Add("TemplateContent", string.Empty);
			}
			if (xmlAttributes.ContainsKey("TemplateName"))
			{
				modifiedAttributes.Add("TemplateName", xmlAttributes["TemplateName"]);
			}
			else
			{
				modifiedAttributes.Add("TemplateName", string.Empty);
			}
			return modifiedAttributes;
		}

		/// <summary>
		/// Provides all references of the given entity that should be fetched for equality check (default would be all).
		/// Derived classes can overwrite this method to return either all references but those that should be ignored or only those that are explicitly needed.
		/// </summary>
		/// <param name="xmlReferences">The list of XmlReferences of the given entity.</param>
		/// <param name="context"> The context information that is needed during the import of the entity.</param>
		/// <returns>A modified list of references of the given entity.</returns>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			// Only DevelopmentTemplate is kept; any other reference names in the file are left out
			// of the equality check.
			Dictionary<string, string> modifiedReferences = new Dictionary<string, string>();
			if (xmlReferences.ContainsKey("DevelopmentTemplate"))
			{
				modifiedReferences.Add("DevelopmentTemplate", xmlReferences["DevelopmentTemplate"]);
			}
			return modifiedReferences;
		}

		/// <summary>
		/// Reads the child entities of the given entity.
		/// </summary>
		/// <param name="entityIdentifier">The entity whose child entities are to be read.</param>
		/// <param name="context">The context information that is needed during the import of the entity.</param>
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
		}

		/// <summary>
		/// Removes all children of the given entity.
		/// </summary>
		/// <param name="entityIdentifier">The entity whose children are to be removed.</param>
		/// <param name="context">The context information that is needed during the import of the entity.</param>
		/// <param name="replicationPoint">The ReplicationPoint Data of this element.</param>
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
		}

		/// <summary>
		/// This maps a raw attribute string to the property's typed value, giving a byte array for
		/// TemplateContent, and returns false for names this type does not own.
		/// </summary>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;
			switch (attributeName)
			{
				case "TemplateContent":
					// This throws FormatException on input that is not valid Base64.
					value = Convert.FromBase64String(attributeValue);
					return true;
				case "TemplateName":
					value = attributeValue;
					return true;
			}
			return false;
		}

		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			yield return "DevelopmentTemplate";
		}

		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			yield return "TemplateContent";
			yield return "TemplateName";
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			return new List<string>();
		}

		/// <summary>
		/// This clears the one required reference, the one UpdateRequiredReferences sets.
		/// </summary>
		public override void ResetRequiredReferences(SystemTemplateUpdate entity, ImportContext context)
		{
			entity.DevelopmentTemplate = null;
		}

		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}
	}
}
