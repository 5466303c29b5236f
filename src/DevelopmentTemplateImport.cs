/*
 * Imports DevelopmentTemplate entities from XMI. Each entity carries four attributes (Path,
 * IsRelativePath, DevTemplateVersion, Name), the unique identifiers, the stub flag and two child
 * collections, ComponentReferences and SystemTemplates. GetAttributes normalises the raw XML
 * attributes by filling defaults for every missing value except Path. UpdateAttributes writes
 * those values onto the entity and CheckEqualityOnAttributes compares them with the same defaults;
 * both skip attributes that ExecuteAttributeMerge excludes for the ignore list. MergeChildElement
 * routes child elements of the two collections to the base merge helpers, ReadChildEntities
 * registers existing children in context.ImportInformation, and RemoveChildren clears both
 * collections. The type has no references, so the reference overrides return Valid, Equal or
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{



	public  class DevelopmentTemplateImport : EntityImportBase<DevelopmentTemplate, ImportContext>

	{



	#region Implementation of XmiExportImport.ObjectImportBase

		/// <summary>
		/// DevelopmentTemplate has no references (GetReferences returns an empty map), so there is
		/// nothing to resolve and the result is Valid.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(DevelopmentTemplate entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			
			return RequiredReferencesState.Valid;
		}


		/// <summary>
		/// Each of the four attributes is written only if ExecuteAttributeMerge permits it given
		/// the ignore list. An absent value resets the property to a default: Path to null,
		/// IsRelativePath to false, DevTemplateVersion and Name to an empty string. These defaults
		/// must match CheckEqualityOnAttributes, or an unchanged entity would compare as different.
		/// </summary>
		public override void UpdateAttributes(DevelopmentTemplate entity, Dictionary<string, string> attributes, ImportContext context)
		{
		IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
	
		if (ExecuteAttributeMerge(DevelopmentTemplateType.AttributePath, attributesToIgnore))
		{
		if (attributes.ContainsKey(DevelopmentTemplateType.AttributePath))
		{
		 
				
				entity.Path = attributes[DevelopmentTemplateType.AttributePath];
		 
		}
		else
		{
		
				// Path defaults to null rather than an empty string, and GetAttributes adds no
				// fallback entry for it, so a missing Path stays missing.
				entity.Path = null;
		
		}
		}
		if (ExecuteAttributeMerge(DevelopmentTemplateType.AttributeIsRelativePath, attributesToIgnore))
		{
		if (attributes.ContainsKey(DevelopmentTemplateType.AttributeIsRelativePath))
		{
		 
				
				// XmlConvert.ToBoolean accepts "true", "false", "1" and "0" and throws
				// FormatException on other text.
				entity.IsRelativePath = XmlConvert.ToBoolean(attributes[DevelopmentTemplateType.AttributeIsRelativePath]);
		 
		}
		else
		{
		
				entity.IsRelativePath = false;
		
		}
		}
		if (ExecuteAttributeMerge(DevelopmentTemplateType.AttributeDevTemplateVersion, attributesToIgnore))
		{
		if (attributes.ContainsKey(DevelopmentTemplateType.AttributeDevTemplateVersion))
		{
		 
				
				entity.DevTemplateVersion = attributes[DevelopmentTemplateType.AttributeDevTemplateVersion];
		 
		}
		else
		{
		
				entity.DevTemplateVersion = String.Empty;
		
		}
		}
		if (ExecuteAttributeMerge(DevelopmentTemplateType.AttributeName, attributesToIgnore))
		{
		if (attributes.ContainsKey(DevelopmentTemplateType.AttributeName))
		{
		 
				
				entity.Name = attributes[DevelopmentTemplateType.AttributeName];
		 
		}
		else
		{
		
				entity.Name = String.Empty;
		
		}
		} 
		}

		public override void ReadFileStreamReference(DevelopmentTemplate entity, XmlReader reader, ImportContext context)
		{
		
		}

		public override void UpdateFileStream(DevelopmentTemplate entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			
		}

		public override void UpdateReferences(DevelopmentTemplate entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
				{
					
				}

		/// <summary>
		/// Skips non-entity elements and throws ImportException for a child without a type name.
		/// Elements named after one of the two child collections are merged; anything else yields
		/// Continue.
		/// </summary>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
		

			
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.Continue;
			}

			string childEntityTypeName = GetEntityTypeName(xmlReader);

			if (childEntityTypeName == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}
			// Passed by ref to MergeChildCollection, which runs only outside CreateOnly mode; in
			// CreateOnly mode it reaches MergeOrCreateEntity still null.
			EntityImportIdentifier importIdentifier = null;
			switch (xmlReader.LocalName)
				{
				// Outside CreateOnly mode, MergeChildCollection is consulted first with the
				// element's xmi id and Uuid/Ouid/Cuid. MergeOrCreateEntity's state is then
				// returned as the result for this child.
				case DevelopmentTemplateType.CollectionNameComponentReferences:
					{
						if (context.Configuration.ImportMode != ImportMode.CreateOnly)
						{
							MergeChildCollection(
								xmlReader,
								entityIdentifier,
								DevelopmentTemplateType.CollectionNameComponentReferences,
								childEntityTypeName,
								xmiId,
								uuid,
								ouid,
								cuid,
								context,
								parentImportMode,
								ref importIdentifier
								);
						}

						return MergeOrCreateEntity(
								xmlReader,
								childEntityTypeName,
								entityIdentifier,
								DevelopmentTemplateType.CollectionNameComponentReferences,
								importIdentifier,
								context,
								parentImportMode
								);
						}
				// Same flow as the component references case, keyed by the SystemTemplates
				// collection name.
				case DevelopmentTemplateType.CollectionNameSystemTemplates:
					{
						if (context.Configuration.ImportMode != ImportMode.CreateOnly)
						{
							MergeChildCollection(
								xmlReader,
								entityIdentifier,
								DevelopmentTemplateType.CollectionNameSystemTemplates,
								childEntityTypeName,
								xmiId,
								uuid,
								ouid,
								cuid,
								context,
								parentImportMode,
								ref importIdentifier
								);
						}

						return MergeOrCreateEntity(
								xmlReader,
								childEntityTypeName,
								entityIdentifier,
								DevelopmentTemplateType.CollectionNameSystemTemplates,
								importIdentifier,
								context,
								parentImportMode
								);
						}
				default:
					return ChildMergeState.Continue;
				}
			
	}

		/// <summary>
		/// The entity is linked only when the parent is an IPackage and the property is the
		/// Features collection; any other combination leaves ParentAsPackage unchanged.
		/// </summary>
		public override void SetParent(DevelopmentTemplate entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			 if (parent is IPackage  && parentChildPropertyName == DevelopmentTemplateType.CollectionNameFeatures) 
			{
			    entity.ParentAsPackage = (IPackage )parent;
			}			  
			
		}

		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return true;
		}

		public override void SetUuid(DevelopmentTemplate entity, string uuid, ImportContext context)
		{
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}

		public override string GetUuid(DevelopmentTemplate entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		public override void SetOuid(DevelopmentTemplate entity, string ouid, ImportContext context)
		{
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}

		public override string GetOuid(DevelopmentTemplate entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		public override void SetCuid(DevelopmentTemplate entity, string cuid, ImportContext context)
		{
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}

		public override string GetCuid(DevelopmentTemplate entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		public override void SetIsStub(DevelopmentTemplate entity, bool value, ImportContext context)
		{
			entity.Stub = value;
		}
		
		/// <summary>
		/// True exactly for the two collection names that MergeChildElement handles; a new child
		/// collection must be added in both places.
		/// </summary>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			
			var isChildElement = false;
			switch (localName)
			{
				case DevelopmentTemplateType.CollectionNameComponentReferences:
					isChildElement = true;
					break;
				case DevelopmentTemplateType.CollectionNameSystemTemplates:
					isChildElement = true;
					break;
			}
			
			return isChildElement;
		}
		
		/// <summary>
		/// Mirrors UpdateAttributes and returns false on the first mismatch. Example: with no Name
		/// key, an entity whose Name is "" passes that check, while a Name of "A" returns false.
		/// Attributes excluded by ExecuteAttributeMerge are not compared.
		/// </summary>
		public override bool CheckEqualityOnAttributes(DevelopmentTemplate entity, Dictionary<string, string> attributes, ImportContext context)
		{
			IList<String> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
		if (ExecuteAttributeMerge(DevelopmentTemplateType.AttributePath, attributesToIgnore))
		{
		if (attributes.ContainsKey(DevelopmentTemplateType.AttributePath))
		{ 
		if (entity.Path != attributes[DevelopmentTemplateType.AttributePath])
		{
		return false;
		}
		}
		else
		{
		if (entity.Path != null)
		{
		return false;
		}
		}
		}
		if (ExecuteAttributeMerge(DevelopmentTemplateType.AttributeIsRelativePath, attributesToIgnore))
		{
		if (attributes.ContainsKey(DevelopmentTemplateType.AttributeIsRelativePath))
		{ 
		// Both sides are compared as booleans, so an XML value of "1" or "true" matches an entity
		// value of true.
		if (entity.IsRelativePath != XmlConvert.ToBoolean(attributes[DevelopmentTemplateType.AttributeIsRelativePath]))
		{
		return false;
		}
		}
		else
		{
		if (entity.IsRelativePath)
		{
		return false;
		}
		}
		}
		if (ExecuteAttributeMerge(DevelopmentTemplateType.AttributeDevTemplateVersion, attributesToIgnore))
		{
		if (attributes.ContainsKey(DevelopmentTemplateType.AttributeDevTemplateVersion))
		{ 
		if (entity.DevTemplateVersion != attributes[DevelopmentTemplateType.AttributeDevTemplateVersion])
		{
		return false;
		}
		}
		else
		{
		if (entity.DevTemplateVersion != String.Empty)
		{
		return false;
		}
		}
		}
		if (ExecuteAttributeMerge(DevelopmentTemplateType.AttributeName, attributesToIgnore))
		{
		if (attributes.ContainsKey(DevelopmentTemplateType.AttributeName))
		{ 
		if (entity.Name != attributes[DevelopmentTemplateType.AttributeName])
		{
		return false;
		}
		}
		else
		{
		if (entity.Name != String.Empty)
		{
		return false;
		}
		}
		} 
		return true;
		}

		public override ComparisionState CheckEqualityOnReferences(DevelopmentTemplate entity, Dictionary<string, string> references, ImportContext context)
		{
			return ComparisionState.Equal;
		}

		public override ComparisionState PerformPreliminaryFileStreamCheck(DevelopmentTemplate entity, XmlReader reader, ImportContext context)
		{
			return ComparisionState.Equal;
		}

		public override bool CheckEqualityOnFileStreams(DevelopmentTemplate entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			return true;
		}

		/// <summary>
		/// Example: raw input {Name: "X"} yields {Name: "X", IsRelativePath: "false",
		/// DevTemplateVersion: ""}. Path is copied only when present.
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			var map = new Dictionary<string, string>();
				if (xmlAttributes.ContainsKey(DevelopmentTemplateType.AttributePath))
				{
					map.Add(DevelopmentTemplateType.AttributePath, xmlAttributes[DevelopmentTemplateType.AttributePath]);
				}
			if (xmlAttributes.ContainsKey(DevelopmentTemplateType.AttributeIsRelativePath))
			{
				map.Add(DevelopmentTemplateType.AttributeIsRelativePath, xmlAttributes[DevelopmentTemplateType.AttributeIsRelativePath]);
			}
			else
			{
				map.Add(DevelopmentTemplateType.AttributeIsRelativePath, XmlConvert.ToString(false));
			}
			if (xmlAttributes.ContainsKey(DevelopmentTemplateType.AttributeDevTemplateVersion))
			{
				map.Add(DevelopmentTemplateType.AttributeDevTemplateVersion, xmlAttributes[DevelopmentTemplateType.AttributeDevTemplateVersion]);
			}
			else
			{
				map.Add(DevelopmentTemplateType.AttributeDevTemplateVersion, String.Empty);
			}
			if (xmlAttributes.ContainsKey(DevelopmentTemplateType.AttributeName))
			{
				map.Add(DevelopmentTemplateType.AttributeName, xmlAttributes[DevelopmentTemplateType.AttributeName]);
			}
			else
			{
				map.Add(DevelopmentTemplateType.AttributeName, String.Empty);
			}
			return map;
		}

		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			return new Dictionary<string, string>();
		}
	/// <summary>
	/// Registers the existing children of both collections, component references first and then
	/// system templates.
	/// </summary>
	public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
	{
		

		ReadComponentReferencesChild(entityIdentifier, context);
		
		ReadSystemTemplatesChild(entityIdentifier, context);
		}

		/// <summary>
		/// Delegates removal for both child collections to the base class, passing along the
		/// replication point.
		/// </summary>
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
	{
		

		RemoveChildrenFromCollection(DevelopmentTemplateType.CollectionNameComponentReferences, entityIdentifier, context, replicationPoint);
		RemoveChildrenFromCollection(DevelopmentTemplateType.CollectionNameSystemTemplates, entityIdentifier, context, replicationPoint);
		}
		

		/// <summary>
		/// Turns a raw attribute string into a typed value. Only IsRelativePath is converted, to
		/// bool via XmlConvert; the other three stay strings, and an unknown name returns false
		/// with value null.
		/// </summary>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;
			
			if (attributeName == DevelopmentTemplateType.AttributePath)
			{
				value = attributeValue; 
				return true;
			}
			if (attributeName == DevelopmentTemplateType.AttributeIsRelativePath)
			{
				value = XmlConvert.ToBoolean( attributeValue); 
				return true;
			}
			if (attributeName == DevelopmentTemplateType.AttributeDevTemplateVersion)
			{
				value = attributeValue; 
				return true;
			}
			if (attributeName == DevelopmentTemplateType.AttributeName)
			{
				value = attributeValue; 
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// No reference names, consistent with the empty map from GetReferences.
		/// </summary>
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			List<string> names = new List<string>();
			
			return names;
		}

		/// <summary>
		/// Yields the four attribute names in the same order that UpdateAttributes processes them.
		/// </summary>
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
		
			yield return DevelopmentTemplateType.AttributePath;
		
			yield return DevelopmentTemplateType.AttributeIsRelativePath;
		
			yield return DevelopmentTemplateType.AttributeDevTemplateVersion;
		
			yield return DevelopmentTemplateType.AttributeName;
		}
		
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			return new List<string>();
		}

		
		/// <summary>
		/// Left empty because there are no required references to clear.
		/// </summary>
		public override void ResetRequiredReferences(DevelopmentTemplate entity, ImportContext context)
		{
					}

		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}

	#endregion
	
	/// <summary>
	/// Loads the stored template by id and registers each SystemTemplate child under the collection
	/// name. Each child is recorded with its runtime type, entity identifier, Uuid/Ouid/Cuid and
	/// deviance identifier, all read through SystemTemplateImportInstance.
	/// </summary>
	private void ReadSystemTemplatesChild(EntityIdentifier entityIdentifier, ImportContext context)
	{
		var entityInstance = EntityManager.Load<DevelopmentTemplate>(entityIdentifier.Id, context);
		// The filter accepts every child, so the whole collection is registered.
		Func<SystemTemplate, bool> compareFunction = (SystemTemplate childEntityInstance) => true;
			foreach (var childEntityInstance in entityInstance.SystemTemplates.Where(compareFunction))
		{
		context.ImportInformation.AddChildEntity(entityIdentifier, DevelopmentTemplateType.CollectionNameSystemTemplates, new EntityImportIdentifier(childEntityInstance.GetType(),
		EntityManager.GetIdentifier(childEntityInstance, context),
		context.SystemTemplateImportInstance.GetUuid(childEntityInstance, context),
		context.SystemTemplateImportInstance.GetOuid(childEntityInstance, context),
		context.SystemTemplateImportInstance.GetCuid(childEntityInstance, context),
		context.SystemTemplateImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
		}
		}
		/// <summary>
		/// Same registration as for system templates, applied to ComponentReferences through
		/// ComponentReferenceImportInstance; the filter again accepts every child.
		/// </summary>
		private void ReadComponentReferencesChild(EntityIdentifier entityIdentifier, ImportContext context)
	{
		var entityInstance = EntityManager.Load<DevelopmentTemplate>(entityIdentifier.Id, context);
		Func<ComponentReference, bool> compareFunction = (ComponentReference childEntityInstance) => true;
			foreach (var childEntityInstance in entityInstance.ComponentReferences.Where(compareFunction))
		{
		context.ImportInformation.AddChildEntity(entityIdentifier, DevelopmentTemplateType.CollectionNameComponentReferences, new EntityImportIdentifier(childEntityInstance.GetType(),
		EntityManager.GetIdentifier(childEntityInstance, context),
		context.ComponentReferenceImportInstance.GetUuid(childEntityInstance, context),
		context.ComponentReferenceImportInstance.GetOuid(childEntityInstance, context),
		context.ComponentReferenceImportInstance.GetCuid(childEntityInstance, context),
		context.ComponentReferenceImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
		}
		}
	}
}
