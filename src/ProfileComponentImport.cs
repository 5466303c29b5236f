/*
 * Imports ProfileComponent entities from XMI XML by filling in the type-specific hooks that the
 * generic EntityImportBase calls. The entity has two attributes, IsActive and ComponentUuid, and
 * no references or file streams. GetAttributes, UpdateAttributes and CheckEqualityOnAttributes all
 * use the same defaults for a missing attribute (false and Guid.Empty), so a normalized attribute
 * set and an entity agree on what "absent" means. Five child collections are recognized by element
 * local name. The same five names must appear in MergeChildElement, IsXmiChildElement,
 * ReadChildEntities and RemoveChildren. Identifiers are Guids that are parsed and printed with
 * XmlConvert, and revisions read through the NHibernate session support conflict checks and
 * deleted-entity tracking.
 */
#pragma warning disable 1591
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	using System; 
	using NHibernate; 
	using NHibernate.Criterion; 
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml;

	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
	

	/// <summary>
	/// Provides easy access to serialize and deserialize objects of the type ProfileComponent.
	/// </summary>
	/// <remarks>
	/// Used to implement the serialization and deserialization of ProfileComponent easy. The class provides acces to import and export entities 
	/// for the ProfileComponent declaration. The <see cref="Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityImportBase"/> type provides generic methods
	/// to ease the access.
	/// </remarks>
	public class ProfileComponentImport : Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityImportBase<ProfileComponent, ImportContext>
	{ 	
 		/// <summary>
 		/// No required references exist for this entity, so the state is OK whatever the reader,
 		/// reference dictionary or import mode hold.
 		/// </summary>
 		public override Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.RequiredReferencesState UpdateRequiredReferences(ProfileComponent entity, object entityId, string oldId, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ElementImportMode elementImportMode, ImportContext context)
		{	
			return Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.RequiredReferencesState.OK;
		} 
	
		public override void UpdateAttributes(ProfileComponent entity, Dictionary<string, string> attributes, ImportContext context)
		{	
			// The ignore list is computed once per call, and ExecuteAttributeMerge checks it for
			// each attribute name before anything is written. An attribute missing from the
			// dictionary resets the property to its default instead of keeping the current value.
			// For example, if IsActive is absent, entity.IsActive becomes false.
			var attributesToIgnoreByUpdate = this.GetAttributesToIgnoreByUpdate(entity, context);

// These ifs have no braces, so the else binds to the inner ContainsKey test. When
// ExecuteAttributeMerge returns false, the property is left untouched rather than reset.
if (ExecuteAttributeMerge($"{nameof(ProfileComponent.IsActive)}", attributesToIgnoreByUpdate))
  if (attributes.ContainsKey($"{nameof(ProfileComponent.IsActive)}"))
    entity.IsActive = XmlConvert.ToBoolean(attributes[$"{nameof(ProfileComponent.IsActive)}"]);
  else
    entity.IsActive = false;

// XmlConvert.ToGuid throws a FormatException on malformed text, and that exception aborts the
// whole attribute update. An absent value yields Guid.Empty.
if (ExecuteAttributeMerge($"{nameof(ProfileComponent.ComponentUuid)}", attributesToIgnoreByUpdate))
  if (attributes.ContainsKey($"{nameof(ProfileComponent.ComponentUuid)}"))
    entity.ComponentUuid = XmlConvert.ToGuid(attributes[$"{nameof(ProfileComponent.ComponentUuid)}"]);
  else
    entity.ComponentUuid = Guid.Empty;






		} 
		

 		/// <summary>
 		/// ProfileComponent has no file stream columns or references here, so this override and the
 		/// next two leave the entity unchanged.
 		/// </summary>
 		public override void ReadFileStreamReference(ProfileComponent entity, XmlReader reader, ImportContext context)
		{
		
		} 
	
		public override void UpdateFileStream(ProfileComponent entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
		
		}

		public override void UpdateReferences(ProfileComponent entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
		
		}
	
		public override Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ChildMergeState MergeChildElement(XmlReader xmlReader, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ElementImportMode parentImportMode)
		{	
			// The namespace is checked before the type name is read. Elements from another XML
			// namespace therefore return Foreign even if they carry no type name, instead of
			// throwing.
			string xmlPackageUsedOnXmi = xmlReader.NamespaceURI;
			if (xmlPackageUsedOnXmi != context.Configuration.EntitiesNamespace)
			{
				return Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ChildMergeState.Foreign;
			}
			
			
			string type = this.GetEntityTypeName(xmlReader);
			// This point is reached only for elements in the entities namespace, and each of those
			// must name its entity type.
			if (type == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}

			// The local name selects the child collection. Names are matched case-sensitively, and
			// the string passed on must equal the collection name used in the other child methods
			// of this class.
			switch(xmlReader.LocalName) 
			{
				case "ProfileViewTypes":					
					EntityImportIdentifier resolvedEntity1 = null;
					// Outside CompleteImportMode, MergeChildCollection may fill resolvedEntity1
					// through the ref parameter. In complete mode it stays null, and
					// MergeOrCreateEntity receives null for the resolved entity. The four cases
					// below repeat this pattern with their own collection names.
					if (context.Configuration.ImportMode != ImportMode.CompleteImportMode)
					{
						this.MergeChildCollection(xmlReader, entityIdentifier, "ProfileViewTypes", type, xmiId, uuid, ouid, cuid, context, parentImportMode, ref resolvedEntity1);
					}

					return this.MergeOrCreateEntity(xmlReader, type, entityIdentifier, "ProfileViewTypes", resolvedEntity1, context, parentImportMode);
				case "ProfileViewAttributes":					
					EntityImportIdentifier resolvedEntity2 = null;
					if (context.Configuration.ImportMode != ImportMode.CompleteImportMode)
					{
						this.MergeChildCollection(xmlReader, entityIdentifier, "ProfileViewAttributes", type, xmiId, uuid, ouid, cuid, context, parentImportMode, ref resolvedEntity2);
					}

					return this.MergeOrCreateEntity(xmlReader, type, entityIdentifier, "ProfileViewAttributes", resolvedEntity2, context, parentImportMode);
				case "ProfileCommandTypes":					
					EntityImportIdentifier resolvedEntity3 = null;
					if (context.Configuration.ImportMode != ImportMode.CompleteImportMode)
					{
						this.MergeChildCollection(xmlReader, entityIdentifier, "ProfileCommandTypes", type, xmiId, uuid, ouid, cuid, context, parentImportMode, ref resolvedEntity3);
					}

					return this.MergeOrCreateEntity(xmlReader, type, entityIdentifier, "ProfileCommandTypes", resolvedEntity3, context, parentImportMode);
				case "ProfileViewTypeExtensions":					
					EntityImportIdentifier resolvedEntity4 = null;
					if (context.Configuration.ImportMode != ImportMode.CompleteImportMode)
					{
						this.MergeChildCollection(xmlReader, entityIdentifier, "ProfileViewTypeExtensions", type, xmiId, uuid, ouid, cuid, context, parentImportMode, ref resolvedEntity4);
					}

					return this.MergeOrCreateEntity(xmlReader, type, entityIdentifier, "ProfileViewTypeExtensions", resolvedEntity4, context, parentImportMode);
				case "ProfileViewTypeCompositions":					
					EntityImportIdentifier resolvedEntity5 = null;
					if (context.Configuration.ImportMode != ImportMode.CompleteImportMode)
					{
						this.MergeChildCollection(xmlReader, entityIdentifier, "ProfileViewTypeCompositions", type, xmiId, uuid, ouid, cuid, context, parentImportMode, ref resolvedEntity5);
					}

					return this.MergeOrCreateEntity(xmlReader, type, entityIdentifier, "ProfileViewTypeCompositions", resolvedEntity5, context, parentImportMode);
				// Any other element in the entities namespace is reported as Foreign, the same
				// result as an element from another namespace.
				default:
					return Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ChildMergeState.Foreign;				
			}		
		} 









		public override void SetParent(ProfileComponent entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			
			// The parent link is set only when both the parent type and the property name match.
			// Any other parent or property name is ignored without an error.
			if (parent is Profile && parentChildPropertyName == "ProfileComponents")
			{
				entity.Profile = (Profile)parent;
			}
			
		} 

		/// <summary>
		/// Returning true enables the Uuid, Ouid and Cuid accessors below. Each of them stores its
		/// value as a Guid.
		/// </summary>
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return true;
		}

		/// <summary>
		/// XmlConvert.ToGuid throws on text that is not a valid Guid. GetUuid prints the value back
		/// with XmlConvert.ToString, so a value round-trips in the same format.
		/// </summary>
		public override void SetUuid(ProfileComponent entity, string uuid, ImportContext context)
		{
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}
		
		public override string GetUuid(ProfileComponent entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		public override void SetOuid(ProfileComponent entity, string ouid, ImportContext context)
		{
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}
		
		public override string GetOuid(ProfileComponent entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		public override void SetCuid(ProfileComponent entity, string cuid, ImportContext context)
		{
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}

		public override string GetCuid(ProfileComponent entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		
		/// <summary>
		/// The stub flag maps directly onto the entity's Stub property, with no other state
		/// changed.
		/// </summary>
		public override void SetIsStub(ProfileComponent entity, bool value, ImportContext context)
		{
			entity.Stub = value;
		}

		
		/// <summary>
		/// This accepts exactly the five local names handled by MergeChildElement. A name added
		/// there must also be added here, or the element is not treated as a child.
		/// </summary>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			bool isChild = false;
			switch(localName)
			{
	     		
				case "ProfileViewTypes":
				
				isChild = true;
				break;
				case "ProfileViewAttributes":
				
				isChild = true;
				break;
				case "ProfileCommandTypes":
				
				isChild = true;
				break;
				case "ProfileViewTypeExtensions":
				
				isChild = true;
				break;
				case "ProfileViewTypeCompositions":
				
				isChild = true;
				break;
	     		           				
				default:
				isChild = false;
				break;
			}
			return isChild;
		}












		
		public override bool CheckForModificationsOnTarget(ProfileComponent entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			// The entity counts as modified on the target when the revision stored at the merge
			// replication point recorded an older version than the current one. For example, a
			// revision with EntityVersion 3 and an entity at Version 5 gives true. Equal versions,
			// or no revision at that point, give false.
			ProfileComponentRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id); 
			if (revision != null && revision.EntityVersion < entity.Version)
			{
			    return true;
			}

			return false;
		}

		public override bool CheckEqualityOnAttributes(ProfileComponent entity, Dictionary<string, string> attributes, ImportContext context) 
		{	
			// This mirrors UpdateAttributes and returns false at the first difference. Attributes
			// excluded by ExecuteAttributeMerge do not affect the result. A missing attribute is
			// compared against its default, so an absent IsActive on an entity whose IsActive is
			// true counts as a difference.
			var attributesToIgnoreByUpdate = this.GetAttributesToIgnoreByUpdate(entity, context);

if (ExecuteAttributeMerge($"{nameof(ProfileComponent.IsActive)}", attributesToIgnoreByUpdate))
  if (attributes.ContainsKey($"{nameof(ProfileComponent.IsActive)}"))
  {
    // Because the braces belong to the inner if, the else-if below pairs with ContainsKey, not
    // with ExecuteAttributeMerge.
    if (entity.IsActive != XmlConvert.ToBoolean(attributes[$"{nameof(ProfileComponent.IsActive)}"]))
      return false;
  }
  else if (entity.IsActive)
      return false;

if (ExecuteAttributeMerge($"{nameof(ProfileComponent.ComponentUuid)}", attributesToIgnoreByUpdate))
  if (attributes.ContainsKey($"{nameof(ProfileComponent.ComponentUuid)}"))
  {
    // Guid.Equals compares by value, so two parsed Guids with equal bits match whatever letter
    // case the text used.
    if (!entity.ComponentUuid.Equals(XmlConvert.ToGuid(attributes[$"{nameof(ProfileComponent.ComponentUuid)}"])))
      return false;
  }
  else if (!entity.ComponentUuid.Equals(Guid.Empty))
      return false;


			return true;
		}
		
		/// <summary>
		/// With no references to compare, Continue is returned so the comparison goes on. The two
		/// file stream checks below do the same thing for file streams.
		/// </summary>
		public override Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState CheckEqualityOnReferences(ProfileComponent entity, Dictionary<string, string> references, ImportContext context)
		{
			
			return Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState.Continue;
		} 

		public override Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState PerformPreliminaryFileStreamCheck(ProfileComponent entity, XmlReader reader, ImportContext context)
		{
			return Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState.Continue;
		}

		public override bool CheckEqualityOnFileStreams(ProfileComponent entity, string fileStreamColumnName, XmlReader reader, ImportContext context) 
		{	
			return true;
		} 

		/// <summary>
		/// Normalizes the raw XML attributes. Both keys are always present, and missing ones are
		/// filled with their default text, for example "false" for IsActive. Values are passed on
		/// unparsed, so malformed text only fails later when it is converted. Any other keys in the
		/// input are dropped.
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context) {	
		
			var attributes = new Dictionary<string, string>();
			
			
			if (xmlAttributes.ContainsKey($"{nameof(ProfileComponent.IsActive)}"))
				attributes.Add("IsActive", xmlAttributes[$"{nameof(ProfileComponent.IsActive)}"]);
			else attributes.Add("IsActive", XmlConvert.ToString(false));
			
			if (xmlAttributes.ContainsKey($"{nameof(ProfileComponent.ComponentUuid)}"))
				attributes.Add("ComponentUuid", xmlAttributes[$"{nameof(ProfileComponent.ComponentUuid)}"]); 
			else attributes.Add("ComponentUuid", XmlConvert.ToString(Guid.Empty));


			return attributes;
		} 

		/// <summary>
		/// The entity has no references, so any input yields an empty dictionary.
		/// </summary>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context) {	
		
			var references = new Dictionary<string, string>();
			
			
			return references;
		} 

		#region Child

		/// <summary>
		/// Registers the existing children of all five collections in ImportInformation, in a fixed
		/// order. Each helper loads the entity again through EntityManager.Load.
		/// </summary>
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context) 
		{	
			ReadProfileViewTypesChild(entityIdentifier, context);	
			ReadProfileViewAttributesChild(entityIdentifier, context);	
			ReadProfileCommandTypesChild(entityIdentifier, context);	
			ReadProfileViewTypeExtensionsChild(entityIdentifier, context);	
			ReadProfileViewTypeCompositionsChild(entityIdentifier, context);	
		}
		
		/// <summary>
		/// Child removal is delegated to the base class, one collection at a time, using the same
		/// five collection names.
		/// </summary>
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			base.RemoveChildrenFromCollection("ProfileViewTypes", entityIdentifier, context, replicationPoint);
			base.RemoveChildrenFromCollection("ProfileViewAttributes", entityIdentifier, context, replicationPoint);
			base.RemoveChildrenFromCollection("ProfileCommandTypes", entityIdentifier, context, replicationPoint);
			base.RemoveChildrenFromCollection("ProfileViewTypeExtensions", entityIdentifier, context, replicationPoint);
			base.RemoveChildrenFromCollection("ProfileViewTypeCompositions", entityIdentifier, context, replicationPoint);
		}
		
		
		#region IExportImportBase members

		/// <summary>
		/// Converts a known attribute to its typed value: bool for IsActive, Guid for
		/// ComponentUuid. Unknown names return false with value null. Malformed text for a known
		/// name throws instead of returning false.
		/// </summary>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;

if (attributeName == $"{nameof(ProfileComponent.IsActive)}")
{
	value = XmlConvert.ToBoolean(attributeValue);
	return true;
}
if (attributeName == $"{nameof(ProfileComponent.ComponentUuid)}")
{
	value = XmlConvert.ToGuid(attributeValue);
	return true;
}

			return false;
		}

		/// <summary>
		/// Uses the revision point id of the entity's last revision when one exists. Otherwise the
		/// base implementation supplies the id.
		/// </summary>
		public override long GetLastRevisionId(ProfileComponent entity, ImportContext context)
		{
			var revision = entity.GetLastRevision(context.NHibernateSession);
			if(revision != null)
		        return revision.ProfileComponentRevisionPointId;

			return base.GetLastRevisionId(entity, context);
		}

		#endregion
		
		#region IEntityImportBase members

		public override void Initialize(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ImportContextBase context)
		{
			// Deleted entities are collected only for incremental imports in which imported values
			// win conflicts. In every other configuration nothing is registered.
			if (context.Configuration.ImportMode != ImportMode.CompleteImportMode 
				&& context.Configuration.ConflictResolutionMode == ConflictResolutionMode.UseImportValue)
			{
				List<ProfileComponentRevision> deletedEntities = ProfileComponentRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
				foreach (ProfileComponentRevision entity in deletedEntities)
				{
					// Each deleted revision is recorded by its entity id and revision point id.
					// The Uuid, Ouid and Cuid slots are filled with String.Empty.
					EntityRevisionImportIdentifier entityRevisionImportIdentifier = new EntityRevisionImportIdentifier(typeof (ProfileComponent), entity.ProfileComponentId, String.Empty, String.Empty, String.Empty, entity.ProfileComponentRevisionPointId);
					context.ImportInformation.AddDeletedEntity(entityRevisionImportIdentifier);
				}
			}
		}
		
		#endregion

		#region IEntityImport members

		/// <summary>
		/// The entity has no references, so the list of reference names is empty.
		/// </summary>
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			var names = new List<string>();
			
			
			return names;
		}
		
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			// These two names match the keys produced by GetAttributes and accepted by
			// TryGetValue. The sequence is produced lazily through yield.
			yield return $"{nameof(ProfileComponent.IsActive)}";
			yield return $"{nameof(ProfileComponent.ComponentUuid)}";
		}
		
		/// <summary>
		/// No single-child collections exist, so an empty list is returned.
		/// </summary>
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			var names = new List<string>();
			

			return names;
		}
		
		#endregion

		public override void ResetRequiredReferences(ProfileComponent entity, ImportContext context)
		{
		
		}
		
		/// <summary>
		/// No extra attributes are required beyond what the base class enforces.
		/// </summary>
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context) 
		{		
			base.EnsureAttributeExists(attributes, context);		
		}

		private void ReadProfileViewTypesChild(EntityIdentifier entityIdentifier, ImportContext context) 
		{
			// The parent is loaded by id from the identifier. Its children are then read from the
			// loaded collection, not from the XML.
			ProfileComponent entity = EntityManager.Load<ProfileComponent>(entityIdentifier.Id, context);
			// The predicate returns true for every element, so every child in the collection is
			// registered.
			foreach(ProfileViewType childEntity in entity.ProfileViewTypes.Where(childEntityInstance => true /* Bedingung um ein Element zu ignorieren (Element wird teilweise verschoben)*/))
			{
			    // The child's ids and deviance identifier come from the ProfileViewType importer
			    // held by the context. The helpers below do the same with the importer for their
			    // own child type.
			    context.ImportInformation.AddChildEntity(entityIdentifier, "ProfileViewTypes", new EntityImportIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context), context.ProfileViewTypeImportInstance.GetUuid(childEntity, context), context.ProfileViewTypeImportInstance.GetOuid(childEntity, context), context.ProfileViewTypeImportInstance.GetCuid(childEntity, context), context.ProfileViewTypeImportInstance.GetDevianceEntityIdentifier(childEntity, context)));
			}
		}

		private void ReadProfileViewAttributesChild(EntityIdentifier entityIdentifier, ImportContext context) 
		{
			ProfileComponent entity = EntityManager.Load<ProfileComponent>(entityIdentifier.Id, context);
			foreach(ProfileViewAttribute childEntity in entity.ProfileViewAttributes.Where(childEntityInstance => true /* Bedingung um ein Element zu ignorieren (Element wird teilweise verschoben)*/))
			{
			    context.ImportInformation.AddChildEntity(entityIdentifier, "ProfileViewAttributes", new EntityImportIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context), context.ProfileViewAttributeImportInstance.GetUuid(childEntity, context), context.ProfileViewAttributeImportInstance.GetOuid(childEntity, context), context.ProfileViewAttributeImportInstance.GetCuid(childEntity, context), context.ProfileViewAttributeImportInstance.GetDevianceEntityIdentifier(childEntity, context)));
			}
		}

		private void ReadProfileCommandTypesChild(EntityIdentifier entityIdentifier, ImportContext context) 
		{
			ProfileComponent entity = EntityManager.Load<ProfileComponent>(entityIdentifier.Id, context);
			foreach(ProfileCommandType childEntity in entity.ProfileCommandTypes.Where(childEntityInstance => true /* Bedingung um ein Element zu ignorieren (Element wird teilweise verschoben)*/))
			{
			    context.ImportInformation.AddChildEntity(entityIdentifier, "ProfileCommandTypes", new EntityImportIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context), context.ProfileCommandTypeImportInstance.GetUuid(childEntity, context), context.ProfileCommandTypeImportInstance.GetOuid(childEntity, context), context.ProfileCommandTypeImportInstance.GetCuid(childEntity, context), context.ProfileCommandTypeImportInstance.GetDevianceEntityIdentifier(childEntity, context)));
			}
		}

		private void ReadProfileViewTypeExtensionsChild(EntityIdentifier entityIdentifier, ImportContext context) 
		{
			ProfileComponent entity = EntityManager.Load<ProfileComponent>(entityIdentifier.Id, context);
			foreach(ProfileViewTypeExtension childEntity in entity.ProfileViewTypeExtensions.Where(childEntityInstance => true /* Bedingung um ein Element zu ignorieren (Element wird teilweise verschoben)*/))
			{
			    context.ImportInformation.AddChildEntity(entityIdentifier, "ProfileViewTypeExtensions", new EntityImportIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context), context.ProfileViewTypeExtensionImportInstance.GetUuid(childEntity, context), context.ProfileViewTypeExtensionImportInstance.GetOuid(childEntity, context), context.ProfileViewTypeExtensionImportInstance.GetCuid(childEntity, context), context.ProfileViewTypeExtensionImportInstance.GetDevianceEntityIdentifier(childEntity, context)));
			}
		}

		private void ReadProfileViewTypeCompositionsChild(EntityIdentifier entityIdentifier, ImportContext context) 
		{
			ProfileComponent entity = EntityManager.Load<ProfileComponent>(entityIdentifier.Id, context);
			foreach(ProfileViewTypeComposition childEntity in entity.ProfileViewTypeCompositions.Where(childEntityInstance => true /* Bedingung um ein Element zu ignorieren (Element wird teilweise verschoben)*/))
			{
			    context.ImportInformation.AddChildEntity(entityIdentifier, "ProfileViewTypeCompositions", new EntityImportIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context), context.ProfileViewTypeCompositionImportInstance.GetUuid(childEntity, context), context.ProfileViewTypeCompositionImportInstance.GetOuid(childEntity, context), context.ProfileViewTypeCompositionImportInstance.GetCuid(childEntity, context), context.ProfileViewTypeCompositionImportInstance.GetDevianceEntityIdentifier(childEntity, context)));
			}
		}
		#endregion
	}
}
#pragma warning restore 1591
