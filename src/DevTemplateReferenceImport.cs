/*
 * Imports DevTemplateReference entities from XMI. The only data imported is one reference to a
 * DevelopmentTemplate, plus the Uuid/Ouid/Cuid identifiers and the stub flag. GetReferences keeps
 * only the template key from the XML references. UpdateRequiredReferences resolves that old id
 * through the context's DevelopmentTemplateImportInstance and reports Missing while the template
 * is not yet imported. CheckEqualityOnReferences runs the same lookup to compare against an
 * existing entity. SetParent attaches the entity to a Release, Update or Patch, and the attribute,
 * file-stream and child-collection overrides do nothing or return empty results.
 */
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public  class DevTemplateReferenceImport : EntityImportBase<DevTemplateReference, ImportContext>

	{
	#region Implementation of XmiExportImport.ObjectImportBase

		/// <summary>
		/// Maps the template's old id to its newly imported entity. A Missing result defers this
		/// entity until the template exists, and a Valid result means DevTemplate was set, cleared
		/// or left as is.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(DevTemplateReference entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			// Stays null when the references carry no template key, so the assignment below then
			// clears any template the entity already had.
			DevelopmentTemplate devTemplateEntity = null;
			if (references.ContainsKey(DevTemplateReferenceType.AttributeDevTemplate))
			{
				// check if referenced data has already been imported
				var devTemplateReferenceId = references[DevTemplateReferenceType.AttributeDevTemplate];
			
				// When CheckReferenceIsValid rejects the reference, the method returns Valid early
				// and leaves entity.DevTemplate exactly as it was.
				if (!CheckReferenceIsValid(entity, entityId, oldId, devTemplateReferenceId, parentEntity, references, context)) {
					return RequiredReferencesState.Valid;
				}
				devTemplateEntity = context.DevelopmentTemplateImportInstance.QueryNewEntityForOldId(devTemplateReferenceId, context);

				// Null means the template element has not been imported yet. The element is then
				// recorded as dependent on that old id, together with its parent, property name,
				// import mode and reader, and Missing is returned.
				if (devTemplateEntity == null)
				{
					context.AddDependentUnsavedEntity(devTemplateReferenceId, oldId, parentEntity, parentChildPropertyName,
						elementImportMode, xmlReader);
					return RequiredReferencesState.Missing;
				}

				// The template now resolves, so any dependency record that an earlier Missing
				// result registered for this element is dropped.
				context.RemoveDependentUnsavedEntityIfExists(devTemplateReferenceId, oldId, parentEntity, xmlReader);
			}
			
			entity.DevTemplate = devTemplateEntity;
			
			return RequiredReferencesState.Valid;
		}


		/// <summary>
		/// DevTemplateReference has no attributes of its own; GetAttributes returns an empty map,
		/// so there is nothing to write here.
		/// </summary>
		public override void UpdateAttributes(DevTemplateReference entity, Dictionary<string, string> attributes, ImportContext context)
		{
		
		
			 }

		public override void ReadFileStreamReference(DevTemplateReference entity, XmlReader reader, ImportContext context)
		{
		
		}

		public override void UpdateFileStream(DevTemplateReference entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			
		}

		public override void UpdateReferences(DevTemplateReference entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
				{
					
				}

		/// <summary>
		/// Elements outside the entities namespace are skipped. An entity-namespace child without a
		/// type name throws ImportException. Any other child still yields Continue, because this
		/// type merges no child collections.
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

			switch (xmlReader.LocalName)
				{
				default:
					return ChildMergeState.Continue;
				}
			
	}

		/// <summary>
		/// Each branch also requires the property name to be the DevTemplateReferences collection;
		/// any other parent type or property name leaves Release, Update and Patch unchanged.
		/// </summary>
		public override void SetParent(DevTemplateReference entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			if (parent is Release  && parentChildPropertyName == DevTemplateReferenceType.CollectionNameDevTemplateReferences) 
			{
			    entity.Release = (Release )parent;
			}             
			else if (parent is Update  && parentChildPropertyName == DevTemplateReferenceType.CollectionNameDevTemplateReferences) 
			{
			    entity.Update = (Update )parent;
			}             
			else if (parent is Patch  && parentChildPropertyName == DevTemplateReferenceType.CollectionNameDevTemplateReferences) 
			{
			    entity.Patch = (Patch )parent;
			}              
		}

		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return true;
		}

		/// <summary>
		/// The identifiers are Guids that round-trip through their XML string form via XmlConvert;
		/// a string that is not a valid GUID makes ToGuid throw FormatException.
		/// </summary>
		public override void SetUuid(DevTemplateReference entity, string uuid, ImportContext context)
		{
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}

		public override string GetUuid(DevTemplateReference entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		public override void SetOuid(DevTemplateReference entity, string ouid, ImportContext context)
		{
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}

		public override string GetOuid(DevTemplateReference entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		public override void SetCuid(DevTemplateReference entity, string cuid, ImportContext context)
		{
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}

		public override string GetCuid(DevTemplateReference entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		public override void SetIsStub(DevTemplateReference entity, bool value, ImportContext context)
		{
			entity.Stub = value;
		}
		
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			
			return false;
		}
		
		/// <summary>
		/// With no attributes defined for this type, attribute equality is true for any input.
		/// </summary>
		public override bool CheckEqualityOnAttributes(DevTemplateReference entity, Dictionary<string, string> attributes, ImportContext context)
		{
		

		
		return true;
		}

		/// <summary>
		/// Example: the references map the template key to old id "t1", and "t1" now resolves to an
		/// entity with Id 5. An entity whose DevTemplate.Id is 5 gives Equal, and 7 gives
		/// Different. If "t1" has no new entity yet, the result is ReferenceEntityNotYetImported.
		/// With the key absent, an entity that still has a template gives Different.
		/// </summary>
		public override ComparisionState CheckEqualityOnReferences(DevTemplateReference entity, Dictionary<string, string> references, ImportContext context)
		{
			 if (references.ContainsKey(DevTemplateReferenceType.AttributeDevTemplate))
			{
			if (entity.DevTemplate == null)
			{
				return ComparisionState.Different;
			}
			
					string devTemplateReferenceId = references[DevTemplateReferenceType.AttributeDevTemplate];
					
					// A null id under the key skips the lookup, so any existing template counts as
					// Equal.
					if (devTemplateReferenceId != null)
					{
				
						var devTemplateCheckingReference = context.DevelopmentTemplateImportInstance.QueryNewEntityForOldId(devTemplateReferenceId, context);
											
						if (devTemplateCheckingReference == null)
						{
							return ComparisionState.ReferenceEntityNotYetImported;
						}

						if (entity.DevTemplate.Id != devTemplateCheckingReference.Id)
						{
							return ComparisionState.Different;
						}
				
					}
			}
			else if (entity.DevTemplate != null)
			{
				return ComparisionState.Different;
			}
			
	
		return ComparisionState.Equal;
		}

		public override ComparisionState PerformPreliminaryFileStreamCheck(DevTemplateReference entity, XmlReader reader, ImportContext context)
		{
			return ComparisionState.Equal;
		}

		public override bool CheckEqualityOnFileStreams(DevTemplateReference entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			return true;
		}

		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			var map = new Dictionary<string, string>();
				return map;
		}

		/// <summary>
		/// Copies only the template key, so every later step sees at most that one reference entry.
		/// </summary>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			var map = new Dictionary<string, string>();
			
			if (xmlReferences.ContainsKey(DevTemplateReferenceType.AttributeDevTemplate))
			{
				map.Add(DevTemplateReferenceType.AttributeDevTemplate, xmlReferences[DevTemplateReferenceType.AttributeDevTemplate]);
			}
			return map;
		}
	public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
	{
		

		}

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
	{
		

		}
		

		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;
			
			return false;
		}

		/// <summary>
		/// The single reference name this importer handles; it matches the key copied by
		/// GetReferences.
		/// </summary>
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
		
			yield return DevTemplateReferenceType.AttributeDevTemplate;
		}

		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
		
			
			return new List<string>();
		}
		
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			return new List<string>();
		}

		
		/// <summary>
		/// Undoes what UpdateRequiredReferences sets by dropping the template link.
		/// </summary>
		public override void ResetRequiredReferences(DevTemplateReference entity, ImportContext context)
		{
					entity.DevTemplate = null;
					}

		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}

	#endregion
	
	}
}
