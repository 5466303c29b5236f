/*
 * Maps an imported XMI element onto a ViewTypeComposition entity. It normalizes the raw attribute
 * and reference dictionaries, writes the four scalar attributes and the single ChildViewType
 * reference onto the entity, and compares an existing entity against incoming data so the import
 * can tell whether anything changed. GetAttributes fills absent attributes with the same defaults
 * that UpdateAttributes and CheckEqualityOnAttributes assume, so the three stay consistent.
 * ChildViewType is resolved by old id through the context's ViewType importer. When that view type
 * has not been imported yet, the entity is registered as dependent on the old id and reported as
 * missing. Child elements, file streams and unique identifiers are not handled.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Xml;
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Holds no fields of its own; all per-import state lives on the entity and the ImportContext
    /// passed to each call.
    /// </summary>
    public class ViewTypeCompositionImport : EntityImportBase<ViewTypeComposition, ImportContext> {
        /// <summary>
        /// Resolves ChildViewType from the references map. Without the key, the reference is
        /// cleared to null. With the key, an old id that CheckReferenceIsValid rejects returns Okay
        /// and leaves the current reference untouched; otherwise the old id is looked up among
        /// already imported view types.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(ViewTypeComposition entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
			ViewType childViewTypeInstance = null;
			if (references.ContainsKey("ChildViewType"))
			{
				string childViewTypeOldId = references["ChildViewType"];
				if (!CheckReferenceIsValid(entity, entityId, oldId, childViewTypeOldId, parentEntity, references, context))
				{
					return RequiredReferencesState.Okay;
				}
				childViewTypeInstance = context.ViewTypeImportInstance.QueryNewEntityForOldId(childViewTypeOldId, context);
				// Target not imported yet: record this entity as waiting on that old id, passing
				// the reader, parent and import mode along, and report MissingReference without
				// assigning anything.
				if (childViewTypeInstance == null)
				{
					context.AddDependentUnsavedEntity(childViewTypeOldId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
					return RequiredReferencesState.MissingReference;
				}
				// Once resolved, any dependency recorded by an earlier unresolved attempt for the
				// same pair of ids is removed.
				context.RemoveDependentUnsavedEntityIfExists(childViewTypeOldId, oldId, parentEntity, xmlReader);
			}
			// Reached both when the key is absent (assigns null) and when the lookup succeeded.
			entity.ChildViewType = childViewTypeInstance;
			return RequiredReferencesState.Okay;
			
        }

		/// <summary>
		/// Writes each attribute not listed by GetAttributesToIgnoreByUpdate. A missing attribute
		/// resets the property to its default (empty string, default Guid, false) instead of
		/// keeping the old value, mirroring the defaults GetAttributes inserts. Ignored attributes
		/// keep their current value.
		/// </summary>
		public override void UpdateAttributes(ViewTypeComposition entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge("ChildRoleName", attributesToIgnore))
			{
				if (attributes.ContainsKey("ChildRoleName"))
				{
					entity.ChildRoleName = attributes["ChildRoleName"];
				}
				else
				{
					entity.ChildRoleName = string.Empty;
				}
			}
			if (ExecuteAttributeMerge("CompositionUuid", attributesToIgnore))
			{
				if (attributes.ContainsKey("CompositionUuid"))
				{
					// XmlConvert.ToGuid throws FormatException on text that is not a GUID, which
					// aborts the update part-way, with ChildRoleName already written.
					entity.CompositionUuid = XmlConvert.ToGuid(attributes["CompositionUuid"]);
				}
				else
				{
					entity.CompositionUuid = default(Guid);
				}
			}
			if (ExecuteAttributeMerge("IsProfileRelevant", attributesToIgnore))
			{
				if (attributes.ContainsKey("IsProfileRelevant"))
				{
					// XmlConvert.ToBoolean accepts only true, false, 1 or 0 (surrounding
					// whitespace allowed); anything else throws.
					entity.IsProfileRelevant = XmlConvert.ToBoolean(attributes["IsProfileRelevant"]);
				}
				else
				{
					entity.IsProfileRelevant = false;
				}
			}
			if (ExecuteAttributeMerge("IsManualComposition", attributesToIgnore))
			{
				if (attributes.ContainsKey("IsManualComposition"))
				{
					entity.IsManualComposition = XmlConvert.ToBoolean(attributes["IsManualComposition"]);
				}
				else
				{
					entity.IsManualComposition = false;
				}
			}
        }

        public override void ReadFileStreamReference(ViewTypeComposition entity, XmlReader reader, ImportContext context)
        {
            
        }

        public override void UpdateFileStream(ViewTypeComposition entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            
        }

        public override void UpdateReferences(ViewTypeComposition entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
			
        }

        /// <summary>
        /// Recognizes no child entity types. Elements outside the configured entities namespace are
        /// declined. Elements inside it must carry a type name or an ImportException is raised, and
        /// are then declined too.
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
		/// Only a ViewType parent reached through its ChildViewTypeCompositions collection becomes
		/// ParentViewType; any other parent or property name leaves the entity unchanged without
		/// error.
		/// </summary>
		public override void SetParent(ViewTypeComposition entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			if (parent is ViewType && parentChildPropertyName == "ChildViewTypeCompositions")
			{
				entity.ParentViewType = (ViewType)parent;
				return;
			}
			
		}
		
		/// <summary>
		/// With unique identifiers unsupported, the uuid, ouid and cuid setters below discard their
		/// input and the getters return null.
		/// </summary>
		public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return false;
        }

        public override void SetUuid(ViewTypeComposition entity, string uuid, ImportContext context)
        {
            
        }

        public override string GetUuid(ViewTypeComposition entity, ImportContext context)
        {
            return null;
        }

        public override void SetOuid(ViewTypeComposition entity, string ouid, ImportContext context)
        {
            
        }

        public override string GetOuid(ViewTypeComposition entity, ImportContext context)
        {
            return null;
        }

        public override void SetCuid(ViewTypeComposition entity, string cuid, ImportContext context)
        {
            
        }

        public override string GetCuid(ViewTypeComposition entity, ImportContext context)
        {
            return null;
        }

        public override void SetIsStub(ViewTypeComposition entity, bool value, ImportContext context)
        {
            
        }

        /// <summary>
        /// Returns false for every local name, since the switch has no cases.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            switch (localName)
            {
                default: return false;
            }
        }

        /// <summary>
        /// Applies the same per-attribute rules as UpdateAttributes without writing anything. It
        /// returns false at the first attribute whose value differs from the incoming one or, when
        /// the attribute is absent, from the default UpdateAttributes would write. Ignored
        /// attributes never cause inequality. Example: with no IsManualComposition attribute and
        /// entity.IsManualComposition true, the result is false.
        /// </summary>
        public override bool CheckEqualityOnAttributes(ViewTypeComposition entity, Dictionary<string, string> attributes, ImportContext context)
        {
			IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge("ChildRoleName", attributesToIgnore))
			{
				if (attributes.ContainsKey("ChildRoleName"))
				{
					if (entity.ChildRoleName != attributes["ChildRoleName"])
					{
						return false;
					}
				}
				else
				{
					if (entity.ChildRoleName != string.Empty)
					{
						return false;
					}
				}
			}
			if (ExecuteAttributeMerge("CompositionUuid", attributesToIgnore))
			{
				if (attributes.ContainsKey("CompositionUuid"))
				{
					// Compares parsed Guids rather than strings, so differing letter case in the
					// same GUID still counts as equal.
					if (entity.CompositionUuid != XmlConvert.ToGuid(attributes["CompositionUuid"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.CompositionUuid != default(Guid))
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
			if (ExecuteAttributeMerge("IsManualComposition", attributesToIgnore))
			{
				if (attributes.ContainsKey("IsManualComposition"))
				{
					if (entity.IsManualComposition != XmlConvert.ToBoolean(attributes["IsManualComposition"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.IsManualComposition != false)
					{
						return false;
					}
				}
			}
            return true;
        }

        /// <summary>
        /// Returns Unequal when the entity's ChildViewType disagrees with the presence of the key
        /// or with the mapped instance's Id. Returns OldIdNotMapped when the referenced view type
        /// has no imported counterpart yet. Returns Okay otherwise.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(ViewTypeComposition entity, Dictionary<string, string> references, ImportContext context)
        {
            if (references.ContainsKey("ChildViewType"))
            {
                if (entity.ChildViewType == null)
                {
                    return ComparisionState.Unequal; // not equal
                }
                string existingChildViewTypeOldId = references["ChildViewType"];

				// A null old id under the key skips the Id comparison, so any non-null
				// ChildViewType is accepted.
				if (existingChildViewTypeOldId != null)
				{
					ViewType existingChildViewTypeInstance = context.ViewTypeImportInstance.QueryNewEntityForOldId(existingChildViewTypeOldId, context);
					if (existingChildViewTypeInstance == null)
					{
						return ComparisionState.OldIdNotMapped; // can't decide yet
					}
					// Identity is by Id, not by object reference, so a separately loaded instance
					// of the same view type compares equal.
					if (entity.ChildViewType.Id != existingChildViewTypeInstance.Id)
					{
						return ComparisionState.Unequal; // not equal
					}
				}
			}
            else if (entity.ChildViewType != null)
            {
                return ComparisionState.Unequal; // not equal
            }

            
            return ComparisionState.Okay; // seems to be equal
        }

        /// <summary>
        /// File streams are not compared: this preliminary check always passes, and
        /// CheckEqualityOnFileStreams always reports equality.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(ViewTypeComposition entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Okay;
        }

        public override bool CheckEqualityOnFileStreams(ViewTypeComposition entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }



        /// <summary>
        /// Builds a normalized copy containing exactly the four known attributes. Raw values are
        /// copied, and absent ones are filled with the string form of each default; unknown XML
        /// attributes are dropped. Values are not parsed here, so malformed GUIDs or booleans
        /// surface later in UpdateAttributes or CheckEqualityOnAttributes.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
			if (xmlAttributes.ContainsKey("ChildRoleName"))
			{
				attributes.Add("ChildRoleName", xmlAttributes["ChildRoleName"]);
			}
			else
			{
				attributes.Add("ChildRoleName", string.Empty);
			}
			if (xmlAttributes.ContainsKey("CompositionUuid"))
			{
				attributes.Add("CompositionUuid", xmlAttributes["CompositionUuid"]);
			}
			else
			{
				attributes.Add("CompositionUuid", XmlConvert.ToString(default(Guid)));
			}
			if (xmlAttributes.ContainsKey("IsProfileRelevant"))
			{
				attributes.Add("IsProfileRelevant", xmlAttributes["IsProfileRelevant"]);
			}
			else
			{
				attributes.Add("IsProfileRelevant", XmlConvert.ToString(false));
			}
			if (xmlAttributes.ContainsKey("IsManualComposition"))
			{
				attributes.Add("IsManualComposition", xmlAttributes["IsManualComposition"]);
			}
			else
			{
				attributes.Add("IsManualComposition", XmlConvert.ToString(false));
			}
            return attributes;
        }
		/// <summary>
		/// Copies only ChildViewType. Unlike attributes, an absent reference stays absent, which
		/// UpdateRequiredReferences and CheckEqualityOnReferences treat as having no child view
		/// type.
		/// </summary>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();
			if (xmlReferences.ContainsKey("ChildViewType"))
			{
				references.Add("ChildViewType", xmlReferences["ChildViewType"]);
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
        /// Converts one raw attribute string to its typed value: strings are returned as is, and
        /// Guid and booleans go through XmlConvert, which throws on malformed text. Unknown names
        /// return false with value null.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
			if (attributeName == "ChildRoleName")
			{
				value = attributeValue;
				return true;
			}
			if (attributeName == "CompositionUuid")
			{
				value = XmlConvert.ToGuid(attributeValue);
				return true;
			}
			if (attributeName == "IsProfileRelevant")
			{
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}
			if (attributeName == "IsManualComposition")
			{
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}
			
            return false;
        }
        
		/// <summary>
		/// The names returned here and by GetAttributeNames match the keys that GetReferences and
		/// GetAttributes produce.
		/// </summary>
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
			
            yield return "ChildViewType"; 
        }

		public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
			
            yield return "ChildRoleName";
			yield return "CompositionUuid";
			yield return "IsProfileRelevant";
			yield return "IsManualComposition"; 
        }

		/// <summary>
		/// Returns a new empty list on each call, so no single-child collections are declared.
		/// </summary>
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            List<string> list = new List<string>();
            
            return list;
        }

        /// <summary>
        /// Inverse of UpdateRequiredReferences: clears the only required reference.
        /// </summary>
        public override void ResetRequiredReferences(ViewTypeComposition entity, ImportContext context)
		{
			entity.ChildViewType = null;
		}
        /// <summary>
        /// Adds nothing beyond the base behavior.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
