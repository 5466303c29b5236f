/*
 * Imports ViewTypeExtension entities from XMI data. Raw attributes and references are normalized
 * into dictionaries, the three scalar attributes and the ExtendedViewType reference are written
 * onto the entity, and equality checks compare an existing entity with incoming data. The owning
 * view type arrives through SetParent as ExtendingViewType. ExtendedViewType is resolved by old id
 * via the context's ViewType importer and recorded as a dependency when that view type is not
 * imported yet. Defaults for absent attributes (default Guid, empty string, false) are the same in
 * GetAttributes, UpdateAttributes and CheckEqualityOnAttributes.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Xml;
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ViewTypeExtensionImport : EntityImportBase<ViewTypeExtension, ImportContext> {
        /// <summary>
        /// Sets ExtendedViewType from the old id under the ExtendedViewType key, or to null when
        /// the key is missing. A reference rejected by CheckReferenceIsValid ends with Okay and no
        /// assignment.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(ViewTypeExtension entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
			ViewType extendedViewTypeInstance = null;
			if (references.ContainsKey("ExtendedViewType"))
			{
				string extendedViewTypeOldId = references["ExtendedViewType"];
				if (!CheckReferenceIsValid(entity, entityId, oldId, extendedViewTypeOldId, parentEntity, references, context))
				{
					return RequiredReferencesState.Okay;
				}
				extendedViewTypeInstance = context.ViewTypeImportInstance.QueryNewEntityForOldId(extendedViewTypeOldId, context);
				// Unresolved target: register the dependency with the reader, parent and import
				// mode, and return MissingReference, leaving ExtendedViewType as it was.
				if (extendedViewTypeInstance == null)
				{
					context.AddDependentUnsavedEntity(extendedViewTypeOldId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
					return RequiredReferencesState.MissingReference;
				}
				// Resolved: drop any dependency that an earlier unresolved call recorded for the
				// same ids.
				context.RemoveDependentUnsavedEntityIfExists(extendedViewTypeOldId, oldId, parentEntity, xmlReader);
			}
			entity.ExtendedViewType = extendedViewTypeInstance;
			return RequiredReferencesState.Okay;
			
        }

		/// <summary>
		/// Writes happen in the order ExtensionUuid, ExtensionPointName, IsProfileRelevant, so a
		/// conversion failure leaves the earlier properties already changed. Attributes named by
		/// GetAttributesToIgnoreByUpdate are skipped entirely and keep their current value.
		/// </summary>
		public override void UpdateAttributes(ViewTypeExtension entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge("ExtensionUuid", attributesToIgnore))
			{
				if (attributes.ContainsKey("ExtensionUuid"))
				{
					// Throws FormatException if the text is not a GUID.
					entity.ExtensionUuid = XmlConvert.ToGuid(attributes["ExtensionUuid"]);
				}
				else
				{
					entity.ExtensionUuid = default(Guid);
				}
			}
			if (ExecuteAttributeMerge("ExtensionPointName", attributesToIgnore))
			{
				if (attributes.ContainsKey("ExtensionPointName"))
				{
					entity.ExtensionPointName = attributes["ExtensionPointName"];
				}
				else
				{
					// An absent name becomes an empty string, not null, matching what
					// GetAttributes inserts.
					entity.ExtensionPointName = string.Empty;
				}
			}
			if (ExecuteAttributeMerge("IsProfileRelevant", attributesToIgnore))
			{
				if (attributes.ContainsKey("IsProfileRelevant"))
				{
					entity.IsProfileRelevant = XmlConvert.ToBoolean(attributes["IsProfileRelevant"]);
				}
				else
				{
					entity.IsProfileRelevant = false;
				}
			}
        }

        public override void ReadFileStreamReference(ViewTypeExtension entity, XmlReader reader, ImportContext context)
        {
            
        }

        public override void UpdateFileStream(ViewTypeExtension entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            
        }

        public override void UpdateReferences(ViewTypeExtension entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
			
        }

        /// <summary>
        /// Declines every child element. The only failure is a missing type name inside the
        /// entities namespace, which raises ImportException.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.NotMerged;
			}
			string importedEntityTypeName = GetEntityTypeName(xmlReader);
			if (importedEntityTypeName == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}
			
			return ChildMergeState.NotMerged;
        }
		/// <summary>
		/// The parent passed via ExtendedViewTypes is the view type doing the extending and goes
		/// into ExtendingViewType; other parents or property names are ignored.
		/// </summary>
		public override void SetParent(ViewTypeExtension entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			if (parent is ViewType && parentChildPropertyName == "ExtendedViewTypes")
			{
				entity.ExtendingViewType = (ViewType)parent;
				return;
			}
			
		}
		
		/// <summary>
		/// No unique identifiers: the matching setters ignore their argument and the getters return
		/// null.
		/// </summary>
		public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return false;
        }

        public override void SetUuid(ViewTypeExtension entity, string uuid, ImportContext context)
        {
            
        }

        public override string GetUuid(ViewTypeExtension entity, ImportContext context)
        {
            return null;
        }

        public override void SetOuid(ViewTypeExtension entity, string ouid, ImportContext context)
        {
            
        }

        public override string GetOuid(ViewTypeExtension entity, ImportContext context)
        {
            return null;
        }

        public override void SetCuid(ViewTypeExtension entity, string cuid, ImportContext context)
        {
            
        }

        public override string GetCuid(ViewTypeExtension entity, ImportContext context)
        {
            return null;
        }

        public override void SetIsStub(ViewTypeExtension entity, bool value, ImportContext context)
        {
            
        }

        /// <summary>
        /// No local name is treated as an XMI child element.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            switch (localName)
            {
                default: return false;
            }
        }

        /// <summary>
        /// Returns true only if every non-ignored attribute matches: present values are parsed and
        /// compared, and absent ones are compared to their default. Example: attributes lacking
        /// ExtensionPointName while the entity has a non-empty name return false.
        /// </summary>
        public override bool CheckEqualityOnAttributes(ViewTypeExtension entity, Dictionary<string, string> attributes, ImportContext context)
        {
			IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge("ExtensionUuid", attributesToIgnore))
			{
				if (attributes.ContainsKey("ExtensionUuid"))
				{
					if (entity.ExtensionUuid != XmlConvert.ToGuid(attributes["ExtensionUuid"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.ExtensionUuid != default(Guid))
					{
						return false;
					}
				}
			}
			if (ExecuteAttributeMerge("ExtensionPointName", attributesToIgnore))
			{
				if (attributes.ContainsKey("ExtensionPointName"))
				{
					// Uses ordinal string comparison, so case differences count as changes.
					if (entity.ExtensionPointName != attributes["ExtensionPointName"])
					{
						return false;
					}
				}
				else
				{
					if (entity.ExtensionPointName != string.Empty)
					{
						return false;
					}
				}
			}
			if (ExecuteAttributeMerge("IsProfileRelevant", attributesToIgnore))
			{
				if (attributes.ContainsKey("IsProfileRelevant"))
				{
					if (entity.IsProfileRelevant != XmlConvert.ToBoolean(attributes["IsProfileRelevant"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.IsProfileRelevant != false)
					{
						return false;
					}
				}
			}
            return true;
        }

        /// <summary>
        /// Returns Unequal when a reference is expected but the entity has none, when none is
        /// expected but the entity has one, or when the mapped view type's Id differs. Returns
        /// OldIdNotMapped when the old id has no imported view type yet, and Okay otherwise.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(ViewTypeExtension entity, Dictionary<string, string> references, ImportContext context)
        {
            if (references.ContainsKey("ExtendedViewType"))
            {
                if (entity.ExtendedViewType == null)
                {
                    return ComparisionState.Unequal; // not equal
                }
                string existingExtendedViewTypeOldId = references["ExtendedViewType"];

				// A null old id skips the lookup and counts as equal whenever ExtendedViewType is
				// set.
				if (existingExtendedViewTypeOldId != null)
				{
					ViewType existingExtendedViewTypeInstance = context.ViewTypeImportInstance.QueryNewEntityForOldId(existingExtendedViewTypeOldId, context);
					if (existingExtendedViewTypeInstance == null)
					{
						return ComparisionState.OldIdNotMapped; // can't decide yet
					}
					if (entity.ExtendedViewType.Id != existingExtendedViewTypeInstance.Id)
					{
						return ComparisionState.Unequal; // not equal
					}
				}
			}
            else if (entity.ExtendedViewType != null)
            {
                return ComparisionState.Unequal; // not equal
            }

            
            return ComparisionState.Okay; // seems to be equal
        }

        /// <summary>
        /// No file streams: both this check and CheckEqualityOnFileStreams always succeed.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(ViewTypeExtension entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Okay;
        }

        public override bool CheckEqualityOnFileStreams(ViewTypeExtension entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }



        /// <summary>
        /// Returns exactly ExtensionUuid, ExtensionPointName and IsProfileRelevant as strings, with
        /// defaults filled in for absent keys. Other XML attributes are dropped, and nothing is
        /// validated yet.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
			if (xmlAttributes.ContainsKey("ExtensionUuid"))
			{
				attributes.Add("ExtensionUuid", xmlAttributes["ExtensionUuid"]);
			}
			else
			{
				attributes.Add("ExtensionUuid", XmlConvert.ToString(default(Guid)));
			}
			if (xmlAttributes.ContainsKey("ExtensionPointName"))
			{
				attributes.Add("ExtensionPointName", xmlAttributes["ExtensionPointName"]);
			}
			else
			{
				attributes.Add("ExtensionPointName", string.Empty);
			}
			if (xmlAttributes.ContainsKey("IsProfileRelevant"))
			{
				attributes.Add("IsProfileRelevant", xmlAttributes["IsProfileRelevant"]);
			}
			else
			{
				attributes.Add("IsProfileRelevant", XmlConvert.ToString(false));
			}
            return attributes;
        }
		/// <summary>
		/// Only ExtendedViewType is carried over, and only if it is present.
		/// </summary>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();
			if (xmlReferences.ContainsKey("ExtendedViewType"))
			{
				references.Add("ExtendedViewType", xmlReferences["ExtendedViewType"]);
			}
            return references;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            
        }

        /// <summary>
        /// Typed conversion per attribute name. Unknown names give false and null, and malformed
        /// GUID or boolean text throws.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
			if (attributeName == "ExtensionUuid")
			{
				value = XmlConvert.ToGuid(attributeValue);
				return true;
			}
			if (attributeName == "ExtensionPointName")
			{
				value = attributeValue;
				return true;
			}
			if (attributeName == "IsProfileRelevant")
			{
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}
			
            return false;
        }
        
		/// <summary>
		/// Lists the same key names that GetReferences and GetAttributes emit, in the same order.
		/// </summary>
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
			
            yield return "ExtendedViewType"; 
        }

		public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
			
            yield return "ExtensionUuid";
			yield return "ExtensionPointName";
			yield return "IsProfileRelevant"; 
        }

		/// <summary>
		/// Returns an empty list, freshly allocated on every call.
		/// </summary>
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            List<string> list = new List<string>();
            
            return list;
        }

        /// <summary>
        /// Clears the reference that UpdateRequiredReferences sets.
        /// </summary>
        public override void ResetRequiredReferences(ViewTypeExtension entity, ImportContext context)
		{
			entity.ExtendedViewType = null;
		}
        /// <summary>
        /// Delegates to the base class unchanged.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
