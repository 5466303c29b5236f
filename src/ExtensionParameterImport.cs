/*
 * Imports ExtensionParameter entities from XML by turning element attributes into entity
 * properties and comparing them with an existing entity during a merge. GetAttributes normalizes
 * the raw XML attributes by filling defaults for Name, IsBuiltIn, Type, IsDynamic and IsRequired,
 * and leaves ValueAsString, ValueAsBool, ValueAsDouble and SemanticName absent when missing.
 * UpdateAttributes and CheckEqualityOnAttributes apply the same per-attribute defaults, and both
 * skip any attribute that GetAttributesToIgnoreByUpdate lists. The importer handles no references,
 * file streams or child entities, so those overrides return fixed results or do nothing. Revision
 * history read through the NHibernate session drives the modification check, the last revision id
 * and the registration of deleted entities.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Nine attributes are handled, as listed in GetAttributeNames. The same names and defaults
    /// recur in GetAttributes, UpdateAttributes, CheckEqualityOnAttributes and TryGetValue, so
    /// adding or renaming an attribute means changing all five places in step.
    /// </summary>
    public class ExtensionParameterImport : EntityImportBase<ExtensionParameter, ImportContext>
    {
		public override RequiredReferencesState UpdateRequiredReferences(ExtensionParameter entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			// GetReferences always yields an empty dictionary, so there is nothing to wait for and
			// the state is always Complete.
			return RequiredReferencesState.Complete;
		}

		public override void UpdateAttributes(ExtensionParameter entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// An attribute on this list is skipped entirely: the entity keeps its current value
			// and is not reset to the default.
			var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
			
			if (ExecuteAttributeMerge("Name", attributesToIgnore))
			{
				if (attributes.ContainsKey("Name"))
				{
					entity.Name = attributes["Name"];
				}
				else
				{
					// A missing Name becomes the empty string, not null. This matches the default
					// written by GetAttributes and the comparison in CheckEqualityOnAttributes.
					entity.Name = String.Empty;
				}
			}

			if (ExecuteAttributeMerge("IsBuiltIn", attributesToIgnore))
			{
				if (attributes.ContainsKey("IsBuiltIn"))
				{
					// XmlConvert.ToBoolean accepts "true", "false", "1" and "0" and throws
					// FormatException on anything else. Fields assigned earlier in this method
					// then stay assigned.
					entity.IsBuiltIn = XmlConvert.ToBoolean(attributes["IsBuiltIn"]);    
				}
				else
				{
					entity.IsBuiltIn = false;
				}
			}

			if (ExecuteAttributeMerge("ValueAsString", attributesToIgnore))
			{
				if (attributes.ContainsKey("ValueAsString"))
				{
					entity.ValueAsString = attributes["ValueAsString"];
				}
				else
				{
					// ValueAsString, ValueAsBool, ValueAsDouble and SemanticName reset to null
					// when absent. GetAttributes adds no default for these four, so their absence
					// survives normalization.
					entity.ValueAsString = null;
				}
			}

			if (ExecuteAttributeMerge("ValueAsBool", attributesToIgnore))
			{
				if (attributes.ContainsKey("ValueAsBool"))
				{
					entity.ValueAsBool = XmlConvert.ToBoolean(attributes["ValueAsBool"]);    
				}
				else
				{
					entity.ValueAsBool = null;
				}
			}

			if (ExecuteAttributeMerge("ValueAsDouble", attributesToIgnore))
			{
				if (attributes.ContainsKey("ValueAsDouble"))
				{
					entity.ValueAsDouble = XmlConvert.ToDouble(attributes["ValueAsDouble"]);    
				}
				else
				{
					entity.ValueAsDouble = null;
				}
			}

			if (ExecuteAttributeMerge("Type", attributesToIgnore))
			{
				if (attributes.ContainsKey("Type"))
				{
					// The enum text is converted through context.XmlEnumConvert. A missing Type
					// falls back to Custom, the same default that GetAttributes writes.
					entity.Type = context.XmlEnumConvert.ToEnum<ExtensionParameterType>(attributes["Type"]);    
				}
				else
				{
					entity.Type = ExtensionParameterType.Custom;
				}
			}

			if (ExecuteAttributeMerge("SemanticName", attributesToIgnore))
			{
				if (attributes.ContainsKey("SemanticName"))
				{
					entity.SemanticName = attributes["SemanticName"];
				}
				else
				{
					entity.SemanticName = null;
				}
			}

			if (ExecuteAttributeMerge("IsDynamic", attributesToIgnore))
			{
				if (attributes.ContainsKey("IsDynamic"))
				{
					entity.IsDynamic = XmlConvert.ToBoolean(attributes["IsDynamic"]);    
				}
				else
				{
					entity.IsDynamic = false;
				}
			}

			if (ExecuteAttributeMerge("IsRequired", attributesToIgnore))
			{
				if (attributes.ContainsKey("IsRequired"))
				{
					entity.IsRequired = XmlConvert.ToBoolean(attributes["IsRequired"]);    
				}
				else
				{
					entity.IsRequired = false;
				}
			}
		}

		public override void ReadFileStreamReference(ExtensionParameter entity, XmlReader reader, ImportContext context)
		{
			;
		}

		public override void UpdateFileStream(ExtensionParameter entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			;
		}

		public override void UpdateReferences(ExtensionParameter entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			;
		}

		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid,ImportContext context, ElementImportMode parentImportMode)
		{
			// Elements outside the configured entities namespace are reported as NotProcessed
			// without inspecting them further.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.NotProcessed;
			}
			
			// A child in the entities namespace must carry a type name, otherwise the import fails
			// with ImportException. Even with a type name, no child kind is merged here, so the
			// result is still NotProcessed.
			if (GetEntityTypeName(xmlReader) == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}
			
			
			return ChildMergeState.NotProcessed;
		}

		public override void SetParent(ExtensionParameter entity, Object parent, string parentChildPropertyName, ImportContext context)
		{
			// The link is set only when the parent is an Extension and the collection is
			// "ExtensionParameters". Any other parent leaves Extension unchanged.
			if (parent is Extension && parentChildPropertyName == "ExtensionParameters")
			{
				entity.Extension = (Extension)parent;
			}
		}

		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return true;
		}

		public override void SetUuid(ExtensionParameter entity, string uuid, ImportContext context)
		{
			// XmlConvert.ToGuid throws FormatException on text that is not a GUID. GetUuid writes
			// the value back with XmlConvert.ToString, so the value round-trips. Ouid and Cuid
			// follow the same pattern.
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}

		public override string GetUuid(ExtensionParameter entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		public override void SetOuid(ExtensionParameter entity, string ouid, ImportContext context)
		{
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}

		public override string GetOuid(ExtensionParameter entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		public override void SetCuid(ExtensionParameter entity, string cuid, ImportContext context)
		{
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}

		public override string GetCuid(ExtensionParameter entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		public override void SetIsStub(ExtensionParameter entity, bool value, ImportContext context)
		{
			entity.Stub = value;
		}

		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			return false;
		}

	    public override bool CheckForModificationsOnTarget(ExtensionParameter entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
	    {
	    	// This fetches the revision recorded at the merge replication point. With no such
	    	// revision, the method reports no modification.
	    	ExtensionParameterRevision rev = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
	        // The entity counts as changed on the target when its version moved past the recorded
	        // one. For example, a revision with EntityVersion 3 against an entity at Version 5
	        // gives true, and 5 against 5 gives false.
	        if (rev != null && rev.EntityVersion < entity.Version)
	            return true;
	        
	        return false;
	    }

		public override bool CheckEqualityOnAttributes(ExtensionParameter entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// This uses the same ignore list and the same defaults as UpdateAttributes and returns
			// false at the first difference. The two methods must stay in step, or equality
			// results will disagree with what an update writes.
			var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
			
			if (ExecuteAttributeMerge("Name", attributesToIgnore))
			{
				if (attributes.ContainsKey("Name"))
				{
					if (entity.Name != attributes["Name"])
					{
						return false;
					}
				}
				else
				{
					// A missing Name is compared against the empty string, mirroring the default
					// that UpdateAttributes assigns.
					if (entity.Name != String.Empty)
					{
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge("IsBuiltIn", attributesToIgnore))
			{
				if (attributes.ContainsKey("IsBuiltIn"))
				{
					if (entity.IsBuiltIn != XmlConvert.ToBoolean(attributes["IsBuiltIn"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.IsBuiltIn != false)
					{
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge("ValueAsString", attributesToIgnore))
			{
				if (attributes.ContainsKey("ValueAsString"))
				{
					if (entity.ValueAsString != attributes["ValueAsString"])
					{
						return false;
					}
				}
				else
				{
					if (entity.ValueAsString != null)
					{
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge("ValueAsBool", attributesToIgnore))
			{
				if (attributes.ContainsKey("ValueAsBool"))
				{
					// The comparison is lifted over the nullable ValueAsBool, so an entity value
					// of null against any supplied "true" or "false" counts as a difference.
					if (entity.ValueAsBool != XmlConvert.ToBoolean(attributes["ValueAsBool"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.ValueAsBool != null)
					{
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge("ValueAsDouble", attributesToIgnore))
			{
				if (attributes.ContainsKey("ValueAsDouble"))
				{
					// Values are compared as parsed doubles, not as text, so "1" and "1.0" both
					// parse to 1 and compare equal.
					if (entity.ValueAsDouble != XmlConvert.ToDouble(attributes["ValueAsDouble"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.ValueAsDouble != null)
					{
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge("Type", attributesToIgnore))
			{
				if (attributes.ContainsKey("Type"))
				{
					if (entity.Type != context.XmlEnumConvert.ToEnum<ExtensionParameterType>(attributes["Type"]))
					{
						return false;
					}
				}
				else
				{
					// With no Type supplied, only an entity whose Type is Custom counts as equal.
					if (entity.Type != ExtensionParameterType.Custom)
					{
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge("SemanticName", attributesToIgnore))
			{
				if (attributes.ContainsKey("SemanticName"))
				{
					if (entity.SemanticName != attributes["SemanticName"])
					{
						return false;
					}
				}
				else
				{
					if (entity.SemanticName != null)
					{
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge("IsDynamic", attributesToIgnore))
			{
				if (attributes.ContainsKey("IsDynamic"))
				{
					if (entity.IsDynamic != XmlConvert.ToBoolean(attributes["IsDynamic"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.IsDynamic != false)
					{
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge("IsRequired", attributesToIgnore))
			{
				if (attributes.ContainsKey("IsRequired"))
				{
					if (entity.IsRequired != XmlConvert.ToBoolean(attributes["IsRequired"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.IsRequired != false)
					{
						return false;
					}
				}
			}

			return true;
		}

		public override ComparisionState CheckEqualityOnReferences(ExtensionParameter entity, Dictionary<string, string> references, ImportContext context)
		{
			// No references are handled, so reference comparison always reports equality. The two
			// file-stream checks below do the same.
			return ComparisionState.EntityAttributesEquals;
		}

		public override ComparisionState PerformPreliminaryFileStreamCheck(ExtensionParameter entity, XmlReader reader, ImportContext context)
		{
			return ComparisionState.EntityAttributesEquals;
		}

		public override bool CheckEqualityOnFileStreams(ExtensionParameter entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			return true;
		}

		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			// This builds a fresh normalized dictionary, and names outside the nine attributes are
			// dropped. For example, {Name:"x", Foo:"1"} becomes {Name:"x", IsBuiltIn:"false",
			// Type:<Custom's XML text>, IsDynamic:"false", IsRequired:"false"}.
			var attributes = new Dictionary<string, string>();
			
			if (xmlAttributes.ContainsKey("Name"))
			{
				attributes.Add("Name", xmlAttributes["Name"]);
			}
			else
			{
				attributes.Add("Name", String.Empty);
			}
			
			if (xmlAttributes.ContainsKey("IsBuiltIn"))
			{ 			
				attributes.Add("IsBuiltIn", xmlAttributes["IsBuiltIn"]);
			}
			else
			{ 
				// XmlConvert.ToString(false) yields "false", which XmlConvert.ToBoolean reads back
				// in UpdateAttributes.
				attributes.Add("IsBuiltIn", XmlConvert.ToString(false));
			}
			
			if (xmlAttributes.ContainsKey("ValueAsString"))
			{
				attributes.Add("ValueAsString", xmlAttributes["ValueAsString"]);
			}
			
			if (xmlAttributes.ContainsKey("ValueAsBool"))
			{
				attributes.Add("ValueAsBool", xmlAttributes["ValueAsBool"]);
			}
			
			if (xmlAttributes.ContainsKey("ValueAsDouble"))
			{
				attributes.Add("ValueAsDouble", xmlAttributes["ValueAsDouble"]);
			}
			
			if (xmlAttributes.ContainsKey("Type"))
			{
				attributes.Add("Type", xmlAttributes["Type"]);
			}
			else
			{
				// The default is written through XmlEnumConvert so that the later ToEnum call in
				// UpdateAttributes can parse it back.
				attributes.Add("Type", context.XmlEnumConvert.ToString(ExtensionParameterType.Custom));
			}
			
			if (xmlAttributes.ContainsKey("SemanticName"))
			{
				attributes.Add("SemanticName", xmlAttributes["SemanticName"]);
			}
			
			if (xmlAttributes.ContainsKey("IsDynamic"))
			{ 			
				attributes.Add("IsDynamic", xmlAttributes["IsDynamic"]);
			}
			else
			{ 
				attributes.Add("IsDynamic", XmlConvert.ToString(false));
			}
			
			if (xmlAttributes.ContainsKey("IsRequired"))
			{ 			
				attributes.Add("IsRequired", xmlAttributes["IsRequired"]);
			}
			else
			{ 
				attributes.Add("IsRequired", XmlConvert.ToString(false));
			}
			
			return attributes;
		}

		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			return new Dictionary<string, string>();
		}

		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			;
		}

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			;
		}

		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			// The value is cleared first so that it is null whenever the method returns false.
			value = null;
			// Each known attribute name is converted to the same type that UpdateAttributes
			// assigns. Malformed text throws instead of returning false; only an unknown name
			// returns false.
			if (attributeName == "Name")
			{
				value = attributeValue;
				return true;
			}
			if (attributeName == "IsBuiltIn")
			{
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}
			if (attributeName == "ValueAsString")
			{
				value = attributeValue;
				return true;
			}
			if (attributeName == "ValueAsBool")
			{
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}
			if (attributeName == "ValueAsDouble")
			{
				value = XmlConvert.ToDouble(attributeValue);
				return true;
			}
			if (attributeName == "Type")
			{
				value = context.XmlEnumConvert.ToEnum<ExtensionParameterType>(attributeValue);
				return true;
			}
			if (attributeName == "SemanticName")
			{
				value = attributeValue;
				return true;
			}
			if (attributeName == "IsDynamic")
			{
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}
			if (attributeName == "IsRequired")
			{
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}
			return false;
		}

		public override long GetLastRevisionId(ExtensionParameter entity, ImportContext context)
		{
			// The id comes from the revision point of the last stored revision. When the entity
			// has no revision, the base implementation decides.
			ExtensionParameterRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
			{
                return lastRevision.ExtensionParameterRevisionPointId;
			}
			
			return base.GetLastRevisionId(entity, context);
		}

		public override void Initialize(ImportContextBase context)
	    {
	        // Deleted entities are collected only when conflict resolution is set to Check and the
	        // import is not a full resolved replication.
	        if (context.Configuration.ImportMode != ImportMode.FullResolvedReplication
	            && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Check)
	        {
	            // Deleted ExtensionParameter revisions are looked up for the target project.
	            IEnumerable<ExtensionParameterRevision> deletedExtensionParameterRevisions = ExtensionParameterRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (ExtensionParameterRevision r in deletedExtensionParameterRevisions)
	            {
                    // Each deleted entity is identified by its entity id and revision point id,
                    // with the three identifier strings left empty.
                    EntityRevisionImportIdentifier id = new EntityRevisionImportIdentifier(typeof(ExtensionParameter), r.ExtensionParameterId, String.Empty, String.Empty, String.Empty, r.ExtensionParameterRevisionPointId);
	                context.ImportInformation.AddDeletedEntity(id);
	            }
	        }
	    }

		public override System.Collections.Generic.IEnumerable<string> GetReferenceNames(ImportContext context)
	    {
			return new List<string>();
	    }

		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
	        // As an iterator, this produces the same nine names in this order on each enumeration.
	        yield return "Name";
	        yield return "IsBuiltIn";
	        yield return "ValueAsString";
	        yield return "ValueAsBool";
	        yield return "ValueAsDouble";
	        yield return "Type";
	        yield return "SemanticName";
	        yield return "IsDynamic";
	        yield return "IsRequired";
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			return new List<string>();
		}
        /// <summary>
        /// No required references exist for this entity, so there is nothing to reset.
        /// </summary>
        public override void ResetRequiredReferences(ExtensionParameter entity, ImportContext context)
        {
            
        }

	    public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
	    {
	        base.EnsureAttributeExists(attributes, context);
	    }
	}
}
