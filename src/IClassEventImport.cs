using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Importer for class-event elements. Shared element data is always handled by the element
	/// importer from the context; this class adds only the six own attributes and the "Type"
	/// reference.
	/// </summary>
	public class IClassEventImport : EntityImportBase<IClassEvent, ImportContext>
	{
	
		
		
		
		//#############################################
		// IMPLEMENTATION OF TEMPLATE METHODS USED TO MERGE OBJECT STRUCTURE
		//#############################################
		
		
		/// <summary>
		/// Update required references
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(IClassEvent entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			// Any result of the element importer other than NoError is reported as
			// MissingReferenceFound, so other error states from the base are not passed through.
			if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.NoError)
			{
			
				return RequiredReferencesState.NoError;
			}
			else
			{
				return RequiredReferencesState.MissingReferenceFound;
			}
		}
		
		
		/// <summary>
		/// Checks if merge has to be performed regarding attributes
		/// </summary>		
		public override void UpdateAttributes(IClassEvent entity, Dictionary<string, string> attributes, ImportContext context)
		{
			
			
			// Base element attributes are applied first; the own attributes below then use the
			// same ignore list rules.
			context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
			
			// Attributes named in this list are left untouched on the entity, even when the file
			// carries a value for them.
			IList<string> nonImportableProperties = GetAttributesToIgnoreByUpdate(entity, context);
			
			if (ExecuteAttributeMerge("TechnicalName", nonImportableProperties))
			{
				if (attributes.ContainsKey("TechnicalName"))
				{
					entity.TechnicalName = attributes["TechnicalName"];
				}
				else
				{
					// An absent TechnicalName becomes an empty string, not null. This matches the
					// default GetAttributes inserts and the check in CheckEqualityOnAttributes.
					entity.TechnicalName = string.Empty;
				}
			}
			if (ExecuteAttributeMerge("Note", nonImportableProperties))
			{
				if (attributes.ContainsKey("Note"))
				{
					entity.Note = attributes["Note"];
				}
				else
				{
					// Note is the only own attribute whose absent value is null. GetAttributes
					// adds no default for it, so a missing Note always reaches this branch.
					entity.Note = null;
				}
			}
			if (ExecuteAttributeMerge("HasAddRemoveCode", nonImportableProperties))
			{
				if (attributes.ContainsKey("HasAddRemoveCode"))
				{
					// XmlConvert accepts only the XML Schema forms "true", "false", "1" and "0"
					// and throws FormatException on anything else, which aborts the update.
					entity.HasAddRemoveCode = XmlConvert.ToBoolean(attributes["HasAddRemoveCode"]);
				}
				else
				{
					entity.HasAddRemoveCode = false;
				}
			}
			if (ExecuteAttributeMerge("MddId", nonImportableProperties))
			{
				if (attributes.ContainsKey("MddId"))
				{
					// A malformed GUID string throws here. An absent MddId resets the value to
					// Guid.Empty.
					entity.MddId = XmlConvert.ToGuid(attributes["MddId"]);
				}
				else
				{
					entity.MddId = Guid.Empty;
				}
			}
			if (ExecuteAttributeMerge("AccessType", nonImportableProperties))
			{
				if (attributes.ContainsKey("AccessType"))
				{
					entity.AccessType = context.XmlEnumConvert.ToEnum<AccessRight>(attributes["AccessType"]);
				}
				else
				{
					entity.AccessType = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.AccessRight.None;
				}
			}
			if (ExecuteAttributeMerge("Specifiers", nonImportableProperties))
			{
				if (attributes.ContainsKey("Specifiers"))
				{
					// Specifiers is parsed as a 64-bit integer; a value out of range for long
					// throws OverflowException.
					entity.Specifiers = XmlConvert.ToInt64(attributes["Specifiers"]);
				}
				else
				{
					entity.Specifiers = 0;
				}
			}
		}
		
		
		/// <summary>
		/// Read file stream for preliminary comparison
		/// </summary>		
		public override void ReadFileStreamReference(IClassEvent entity, XmlReader reader, ImportContext context)
		{
			
			
			context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
		}
		
		
		/// <summary>
		/// Update file stream
		/// </summary>
		public override void UpdateFileStream(IClassEvent entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			
			
			context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}
		
		
		/// <summary>
		/// Update references
		/// </summary>
		public override void UpdateReferences(IClassEvent entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
			
			// A present key with a null value leaves Type unchanged. Only an absent key clears it,
			// and only when removeReferences is set.
			if (references.ContainsKey("Type"))
			{
				string oldReferencedEntityId = references["Type"];
				if (oldReferencedEntityId != null)
				{
					// The file holds the referenced type's id from the exporting side, so it has
					// to be mapped to the entity created for that id in this import.
					IType entityToAdd = context.ITypeImportInstance.QueryNewEntityForOldId(oldReferencedEntityId, context);
					if (entityToAdd != null)
					{
						entity.Type = entityToAdd;
					}
					else
					{
						// The referenced type is not imported yet. It is recorded as missing so
						// the reference can be resolved later, and Type keeps its current value
						// meanwhile.
						context.AddMissingReferenceAttribute(oldReferencedEntityId, entity, oldId, "Type");
					}
				}
			}
			else
			{
				if (removeReferences)
				{
					entity.Type = null;
				}
			}
		}
		
		
		/// <summary>
		/// Commands merging of single child element. Leaves the entire subtree to facade and strategy.
		/// </summary>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			// The element importer gets the first chance to merge the child; its Error, Merged and
			// NotMergedNoChanges results end the search here.
			ChildMergeState currentChildMergeState = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
			if (currentChildMergeState == ChildMergeState.Error || currentChildMergeState == ChildMergeState.Merged || currentChildMergeState == ChildMergeState.NotMergedNoChanges)
			{
				return currentChildMergeState;
			}
			// Children from another namespace are not entities and are not searched any further.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.NotMergedAbortSearch;
			}
			string entityTypeName = GetEntityTypeName(xmlReader);
			if (entityTypeName == null)
			{
				// An entity child without a type name cannot be dispatched, so the import is
				// aborted.
				throw new ImportException($"Child entity must provide a type name.");
			}
			
			// Class events own no child sets of their own, so every child not merged by the
			// element importer ends the search.
			return ChildMergeState.NotMergedAbortSearch;
		}
		
		
		/// <summary>
		/// Set parent of entity.
		/// </summary>
		public override void SetParent(IClassEvent entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			
			
			context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}
		
		
		/// <summary>
		/// Decides if type in question supports unique identifiers.
		/// </summary>
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			
			return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
		}
		
		
		/// <summary>
		/// Sets the unique identifier. The parameter marked as unused might be used in a derived context 
		/// in pluing expansion scenarios.
		/// </summary>
		public override void SetUuid(IClassEvent entity, string uuid, ImportContext context)
		{
			
			context.IElementImportInstance.SetUuid(entity, uuid, context);
		}
		
		
		/// <summary>
		/// Gets uuid from entity.
		/// </summary>
		public override string GetUuid(IClassEvent entity, ImportContext context)
		{
			
			return context.IElementImportInstance.GetUuid(entity, context);
		}
		
		
		/// <summary>
		/// Sets the orignal identifier. The parameter marked as unused might be used in a derived context 
		/// in pluing expansion scenarios.
		/// </summary>
		public override void SetOuid(IClassEvent entity, string ouid, ImportContext context)
		{
			
			context.IElementImportInstance.SetOuid(entity, ouid, context);
		}
		
		
		/// <summary>
		/// Gets original id from entity.
		/// </summary>
		public override string GetOuid(IClassEvent entity, ImportContext context)
		{
			
			return context.IElementImportInstance.GetOuid(entity, context);
		}
		
		
		/// <summary>
		/// Sets the common identifier.
		/// </summary>
		public override void SetCuid(IClassEvent entity, string cuid, ImportContext context)
		{
			
			context.IElementImportInstance.SetCuid(entity, cuid, context);
		}
		
		
		/// <summary>
		/// Gets common identifier from entity.
		/// </summary>
		public override string GetCuid(IClassEvent entity, ImportContext context)
		{
			
			return context.IElementImportInstance.GetCuid(entity, context);
		}
		
		
		/// <summary>
		/// Sets the stub flag of the underlying entity.
		/// </summary>
		public override void SetIsStub(IClassEvent entity, bool value, ImportContext context)
		{
			
			context.IElementImportInstance.SetIsStub(entity, value, context);
		}
		
		
		/// <summary>
		/// Decides median xsd based determination if current name denotes type corresponding to entity.
		/// </summary>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			
			if (context.IElementImportInstance.IsXmiChildElement(localName, context))
			{
				return true;
			}
			return false;
		}
		
		
		/// <summary>
		/// Decides whether changes made to the entity since the last revision where caused by modifications
		/// or whether the entity was not changed.
		/// This method is useful for change detection during structure cohesion tests. Imagine that entities A and B are
		/// connected and after a merge operations is performed, they are no longer.
		/// If now both A and B where entities not changed since last revision, they will be removed during structure
		/// cohesion rebuild and it shows, that it was actually not needed to perform the merge operation at all.
		/// 
		/// NOTE: This method is called even in memory left by iterations of the over all merge algorithm performed
		/// over a complete import.
		/// </summary>
		public override bool CheckForModificationsOnTarget(IClassEvent entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			
			
			// A change is reported only when a revision exists for the merge replication point and
			// the entity version is newer than the one stored in it. With no such revision the
			// entity counts as unchanged.
			IClassEventRevision entityRevision = IClassEventRevisionExtension.GetRevisionByRevisionPointId(entity, context.NHibernateSession, mergeReplicationPoint.Id);
			if (entityRevision != null)
			{
				// Example: a revision stored at EntityVersion 4 and an entity now at Version 6
				// means the entity was modified after that point, so true is returned.
				if (entityRevision.EntityVersion < entity.Version)
				{
					return true;
				}
			}
			return false;
		}
		
		
		/// <summary>
		/// Checks whether the entity matches the attribute values
		/// </summary>		
		public override bool CheckEqualityOnAttributes(IClassEvent entity, Dictionary<string, string> attributes, ImportContext context)
		{
			
			
			// The same ignore list as in UpdateAttributes is used, so attributes that are not
			// merged are not compared either.
			IList<string> nonComparableProperties = GetAttributesToIgnoreByUpdate(entity, context);
			
			if (ExecuteAttributeMerge("TechnicalName", nonComparableProperties))
			{
				if (attributes.ContainsKey("TechnicalName"))
				{
					if (entity.TechnicalName != attributes["TechnicalName"])
					{
						return false;
					}
				}
				else
				{
					// An absent attribute compares against the same default UpdateAttributes would
					// write, so a later update of an equal entity changes nothing.
					if (entity.TechnicalName != string.Empty)
					{
						return false;
					}
				}
			}
			if (ExecuteAttributeMerge("Note", nonComparableProperties))
			{
				if (attributes.ContainsKey("Note"))
				{
					if (entity.Note != attributes["Note"])
					{
						return false;
					}
				}
				else
				{
					if (entity.Note != null)
					{
						return false;
					}
				}
			}
			if (ExecuteAttributeMerge("HasAddRemoveCode", nonComparableProperties))
			{
				if (attributes.ContainsKey("HasAddRemoveCode"))
				{
					if (entity.HasAddRemoveCode != XmlConvert.ToBoolean(attributes["HasAddRemoveCode"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.HasAddRemoveCode != false)
					{
						return false;
					}
				}
			}
			if (ExecuteAttributeMerge("MddId", nonComparableProperties))
			{
				if (attributes.ContainsKey("MddId"))
				{
					if (entity.MddId != XmlConvert.ToGuid(attributes["MddId"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.MddId != Guid.Empty)
					{
						return false;
					}
				}
			}
			if (ExecuteAttributeMerge("AccessType", nonComparableProperties))
			{
				if (attributes.ContainsKey("AccessType"))
				{
					if (entity.AccessType != context.XmlEnumConvert.ToEnum<AccessRight>(attributes["AccessType"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.AccessType != Ixtevo.Objectif.Components.EntityComponent.EntityEnums.AccessRight.None)
					{
						return false;
					}
				}
			}
			if (ExecuteAttributeMerge("Specifiers", nonComparableProperties))
			{
				if (attributes.ContainsKey("Specifiers"))
				{
					if (entity.Specifiers != XmlConvert.ToInt64(attributes["Specifiers"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.Specifiers != 0)
					{
						return false;
					}
				}
			}
			// The base element attributes are compared only after all own attributes have matched.
			if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
			{
				return false;
			}
			return true;
		}
		
		
		/// <summary>
		/// Checks whether the entity matches the reference values
		/// </summary>
		public override ComparisionState CheckEqualityOnReferences(IClassEvent entity, Dictionary<string, string> references, ImportContext context)
		{
			
			ComparisionState comparisionState;
			
			if (references.ContainsKey("Type"))
			{
				// The file names a type but the entity has none, so the two cannot be equal. This
				// is decided before the id is resolved.
				if (entity.Type == null)
				{
					return ComparisionState.NotEqual;
				}
				
				string oldReferencedEntityId = references["Type"];
				
				if (oldReferencedEntityId != null)
				{
					IType referencedEntity = context.ITypeImportInstance.QueryNewEntityForOldId(oldReferencedEntityId, context);
					if (referencedEntity == null)
					{
						// The referenced type has no counterpart in this import yet, so equality
						// cannot be decided; this differs from NotEqual.
						return ComparisionState.EntityToCompareToNotFound;
					}
					
					// Types are compared by repository id, not by the id used in the file.
					if (entity.Type.Id != referencedEntity.Id)
					{
						return ComparisionState.NotEqual;
					}
				}
			}
			else
			{
				// No "Type" key means the file element has no type, so an entity that still has
				// one differs.
				if (entity.Type != null)
				{
					return ComparisionState.NotEqual;
				}
			}
			comparisionState = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
			if (comparisionState != ComparisionState.Equal)
			{
				return comparisionState;
			}
		
			return ComparisionState.Equal;
		}
		
		
		/// <summary>
		/// Performs preliminary check before more precise file stream comparison
		/// </summary>		
		public override ComparisionState PerformPreliminaryFileStreamCheck(IClassEvent entity, XmlReader reader, ImportContext context)
		{
			
			
			ComparisionState comparisionState = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			
			if (comparisionState != ComparisionState.Equal)
			{
				return comparisionState;
			}
			
			return ComparisionState.Equal;
		}
		
		
		/// <summary>
		/// Checks whether the entity file streams match
		/// </summary>
		public override bool CheckEqualityOnFileStreams(IClassEvent entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			
			
			if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
			{
				return false;
			}
			return true;
		}
		
		
		/// <summary>
		/// Creates a dictionary of attribute values based on the given XmlAttributes. Value conversions
		/// to appropriate types have to be performed here. ATT: Previously a ConverterProvider was used
		/// to perform the conversion! Although more efficient, this has been disabled for now because
		/// it bypasses the Acl contained in the attribute's converters. When performance is a problem
		/// again, this must be revisited!
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			
			
			// The result is filled from the element importer first. Add throws ArgumentException
			// if that result already holds one of the own keys below.
			Dictionary<string, string> attributes = new Dictionary<string, string>();
			// copy attributes from result of method written by developer
			foreach (KeyValuePair<string, string> attribute in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
			{
				attributes.Add(attribute.Key, attribute.Value);
			}
			// get attributes from attributes
			if (xmlAttributes.ContainsKey("TechnicalName"))
			{
				attributes.Add("TechnicalName", xmlAttributes["TechnicalName"]);
			}
			else
			{
				// Missing attributes get the same defaults UpdateAttributes and
				// CheckEqualityOnAttributes assume, so the result describes a complete element.
				attributes.Add("TechnicalName", string.Empty);
			}
			// Note gets no default entry; its absence stands for a null Note downstream.
			if (xmlAttributes.ContainsKey("Note"))
			{
				attributes.Add("Note", xmlAttributes["Note"]);
			}
			if (xmlAttributes.ContainsKey("HasAddRemoveCode"))
			{
				attributes.Add("HasAddRemoveCode", xmlAttributes["HasAddRemoveCode"]);
			}
			else
			{
				// XmlConvert.ToString(false) yields "false", which XmlConvert.ToBoolean reads
				// back.
				attributes.Add("HasAddRemoveCode", XmlConvert.ToString(false));
			}
			if (xmlAttributes.ContainsKey("MddId"))
			{
				attributes.Add("MddId", xmlAttributes["MddId"]);
			}
			else
			{
				attributes.Add("MddId", XmlConvert.ToString(Guid.Empty));
			}
			if (xmlAttributes.ContainsKey("AccessType"))
			{
				attributes.Add("AccessType", xmlAttributes["AccessType"]);
			}
			else
			{
				attributes.Add("AccessType", context.XmlEnumConvert.ToString(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.AccessRight.None));
			}
			if (xmlAttributes.ContainsKey("Specifiers"))
			{
				attributes.Add("Specifiers", xmlAttributes["Specifiers"]);
			}
			else
			{
				attributes.Add("Specifiers", XmlConvert.ToString(0));
			}
			return attributes;
		}
		
		
		/// <summary>
		/// Creates a dictionary of reference values for attributes representing relationships
		/// </summary>		
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			
			
			Dictionary<string, string> references = new Dictionary<string, string>();
			// copy references from result of method written by developer
			foreach (KeyValuePair<string, string> reference in context.IElementImportInstance.GetReferences(xmlReferences, context))
			{
				references.Add(reference.Key, reference.Value);
			}
			// get references from references
			if (xmlReferences.ContainsKey("Type"))
			{
				// The value is copied as it stands, including null. UpdateReferences and
				// CheckEqualityOnReferences treat a null value differently from an absent key.
				references.Add("Type", xmlReferences["Type"]);
			}
			return references;
		}
		
		
		/// <summary>
		/// Reads child entities.
		/// </summary>
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			
			
			context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
		}
		
		
		/// <summary>
		/// Remove children belonging to the entity.
		/// </summary>
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			
			
			context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
			
			
		}
		
		
		/// <summary>
		/// Try to get attribute value for given attribute name and attribute string value
		/// converted to the appropriate type 
		/// </summary>		
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			// value stays null for unknown names unless the element importer supplies one; false
			// then means the name belongs to neither importer.
			value = null;
			// look in own type
			if (attributeName == "TechnicalName")
			{
				value = attributeValue;
				return true;
			}
			if (attributeName == "Note")
			{
				value = attributeValue;
				return true;
			}
			if (attributeName == "HasAddRemoveCode")
			{
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}
			if (attributeName == "MddId")
			{
				value = XmlConvert.ToGuid(attributeValue);
				return true;
			}
			if (attributeName == "AccessType")
			{
				value = context.XmlEnumConvert.ToEnum<AccessRight>(attributeValue);
				return true;
			}
			if (attributeName == "Specifiers")
			{
				value = XmlConvert.ToInt64(attributeValue);
				return true;
			}
			// look in imports of children
			if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value)) { return true; }
			
			return false;
		}
		
		
		/// <summary>
		/// Gets the identifier of the last revision that was previously used by the entitiy.
		/// </summary>
		public override long GetLastRevisionId(IClassEvent entity, ImportContext context)
		{
			
			
			// The revision point of the entity's last own revision wins; the base lookup is used
			// only when no such revision exists.
			IClassEventRevision lastEntityRevision = IClassEventRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
			if (lastEntityRevision != null)
			{
				return lastEntityRevision.IClassEventRevisionPointId;
			}
			
			return base.GetLastRevisionId(entity, context);
		}
		
		
		/// <summary>
		/// Initialization method for handling major merge mode
		/// </summary>
		public override void Initialize(ImportContextBase context)
		{
			// Deleted-entity revisions are collected only outside the default import mode and only
			// when conflict resolution covers all entities.
			if (context.Configuration.ImportMode != default(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ImportMode))
			{
				if (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.All)
				{
			
					// Add all revisions of deleted entities to the import information as they are irrelevant (and will not
					// be found by identification, anyway)
					foreach (IClassEventRevision revision in IClassEventRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
					{
						// Deleted entities are identified by entity id and revision point only;
						// the three string ids are empty because identification by them will not
						// find these entities.
						EntityRevisionImportIdentifier revisionId = new EntityRevisionImportIdentifier(typeof(IClassEvent), revision.IClassEventId, string.Empty, String.Empty, string.Empty, revision.IClassEventRevisionPointId);
						context.ImportInformation.AddDeletedEntity(revisionId);
					}
				}
			}
		}
		
		
		/// <summary>
		/// Gets the set of referenced elements.
		/// </summary>		
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
		
			foreach (string referenceName in context.IElementImportInstance.GetReferenceNames(context))
			{
				yield return referenceName;
			}
		
			// Type is listed after the base element references.
			yield return "Type";
		}
		
		
		/// <summary>
		/// Gets the set of element attributes.
		/// </summary>
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			
			// Own attributes are listed before the base element attributes, the reverse of the
			// reference order above.
			yield return "TechnicalName";
			yield return "Note";
			yield return "HasAddRemoveCode";
			yield return "MddId";
			yield return "AccessType";
			yield return "Specifiers";
		
			foreach (string attributeName in context.IElementImportInstance.GetAttributeNames(context))
			{
				yield return attributeName;
			}
		}
		
		
		/// <summary>
		/// Gets the names of all child collection properties that may contain single children.
		/// </summary>
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			// Only the element importer's child collections are returned; class events add none.
			foreach (string childSetPropertyName in context.IElementImportInstance.GetSingleChildCollectionNames(context))
			{
				yield return childSetPropertyName;
			}
			
		}
		
		
		/// <summary>
		/// Resets all required references for delayed update. If entity will be modified, required 
		/// references will be updated by calling manipulator after entity modification
		/// </summary>
		public override void ResetRequiredReferences(IClassEvent entity, ImportContext context)
		{
			
			context.IElementImportInstance.ResetRequiredReferences(entity, context);
		}
		
		
		/// <summary>
		/// Checks whether the default value must be set for the missing attribute,
		/// and sets appropriate default value
		/// </summary> 
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			
			base.EnsureAttributeExists(attributes, context);
			
		}

	}
}
