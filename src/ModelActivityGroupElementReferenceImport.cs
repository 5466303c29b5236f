/*
 * Imports ModelActivityGroupElementReference entities from XMI by handing the shared element data
 * (attributes, file streams, identifiers, parent, children) to context.IElementImportInstance and
 * handling only two references here: ModelActivityElement and ModelActivityGroup. GetReferences
 * and GetReferenceNames add those two names to the delegated ones. UpdateRequiredReferences maps
 * each old id from the file to an already imported entity. CheckEqualityOnReferences compares the
 * entity's current targets with those mapped entities. ResetRequiredReferences clears both.
 * Initialize records deleted revisions in the target project only in conflict-detection mode.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;



namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class ModelActivityGroupElementReferenceImport : EntityImportBase<ModelActivityGroupElementReference, ImportContext>
	{
	    #region abstract methods

		/// <summary>
		/// Resolves the element's own references only after the delegated element logic has
		/// succeeded. The order of the two blocks matters: the first unresolved reference ends the
		/// call, so the group is not looked at while the element is missing.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(ModelActivityGroupElementReference entity, Object entityId, String oldId,
		                                                          EntityIdentifier parentEntity, String parentChildPropertyName,
																  Dictionary<String, String> references, XmlReader xmlReader, ElementImportMode elementImportMode,
																  ImportContext context)  
		{
			
			// If the shared element part already waits on a missing dependency, stop here so
			// neither reference is assigned on a half-resolved entity.
			if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, 
																					parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.DependentReferenceMissing)
			{
				return RequiredReferencesState.DependentReferenceMissing; 
			}
			
			
			ModelActivityElement newModelActivityElement = null;
			if (references.ContainsKey("ModelActivityElement"))
			{
				String oldModelActivityElementId = references["ModelActivityElement"];
				// When the reference is judged not valid, the method reports Completed without
				// assigning either reference, so the entity keeps whatever targets it already had.
				if (!CheckReferenceIsValid(entity, entityId, oldId, oldModelActivityElementId, 
					parentEntity, references, context))
				{
					return RequiredReferencesState.Completed;
				}
				newModelActivityElement = context.ModelActivityElementImportInstance.QueryNewEntityForOldId(oldModelActivityElementId, context);                       
				// The target has not been imported yet: this entity is recorded on the context as
				// depending on that old id, together with the reader position and import mode, and
				// DependentReferenceMissing tells the caller to hold it back.
				if (newModelActivityElement == null)
				{
					context.AddDependentUnsavedEntity(oldModelActivityElementId, oldId, 
						parentEntity, parentChildPropertyName, 
						elementImportMode, xmlReader);
					return RequiredReferencesState.DependentReferenceMissing;
				}
				else
				{
					// The target is now present, so any earlier dependency record for this pair of
					// ids is dropped.
					context.RemoveDependentUnsavedEntityIfExists(oldModelActivityElementId, oldId, 
						parentEntity, xmlReader);
				}
			}
			
			AbstractModelActivityGroup newModelActivityGroup = null;
			if (references.ContainsKey("ModelActivityGroup"))
			{
				String oldModelActivityGroupId = references["ModelActivityGroup"];
				// Same validity, lookup and dependency handling as for ModelActivityElement, but
				// against the AbstractModelActivityGroup import instance.
				if (!CheckReferenceIsValid(entity, entityId, oldId, oldModelActivityGroupId, 
					parentEntity, references, context))
				{
					return RequiredReferencesState.Completed;
				}
				newModelActivityGroup = context.AbstractModelActivityGroupImportInstance.QueryNewEntityForOldId(oldModelActivityGroupId, context);                       
				if (newModelActivityGroup == null)
				{
					context.AddDependentUnsavedEntity(oldModelActivityGroupId, oldId, 
						parentEntity, parentChildPropertyName, 
						elementImportMode, xmlReader);
					return RequiredReferencesState.DependentReferenceMissing;
				}
				else
				{
					context.RemoveDependentUnsavedEntityIfExists(oldModelActivityGroupId, oldId, 
						parentEntity, xmlReader);
				}
			}
			
			// Both assignments happen only once every present reference has resolved. A reference
			// name that is absent from the dictionary leaves its local variable null, so the
			// entity's existing target is cleared; for example, references holding only
			// ModelActivityElement set ModelActivityGroup to null.
			entity.ModelActivityElement = newModelActivityElement;
			entity.ModelActivityGroup = newModelActivityGroup;

			return RequiredReferencesState.Completed;
		}
		

		public override void UpdateAttributes(ModelActivityGroupElementReference entity,
		                                                          Dictionary<String, String> attributes,
																  ImportContext context)
		{
			context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
		}


		public override void ReadFileStreamReference(ModelActivityGroupElementReference entity, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
		}


		public override void UpdateFileStream(ModelActivityGroupElementReference entity, String fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}
		
		
		
		public override void UpdateReferences(ModelActivityGroupElementReference entity, String oldId,
			                                                      Dictionary<String, String> references,
																  Boolean removeReferences, ImportContext context)
		{
			context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
		}
            
        
		/// <summary>
		/// The delegated merge runs first. Only when it neither merged nor skipped after merging
		/// does this type inspect the element itself.
		/// </summary>
		public override ChildMergeState MergeChildElement(System.Xml.XmlReader xmlReader, EntityIdentifier entityIdentifier, String xmiId,
                                                          String uuid, String ouid, String cuid,
                                                          ImportContext context, ElementImportMode parentImportMode)
		{
			ChildMergeState result = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, 
				ouid, cuid, context, parentImportMode);
			if (result == ChildMergeState.Merged || result == ChildMergeState.SkippedAfterMerge)
			{
				return result;
			}
		
			// Elements from other XML namespaces are not entity children and are skipped without
			// further checks.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.Skipped;
			}
			
			// An element in the entities namespace without a type name is treated as malformed
			// input and aborts the import.
			if (GetEntityTypeName(xmlReader) == null) 
			{
				throw new ImportException("Child entity must provide a type name.");
			}
			
			
			
			// No child type of its own is handled here, so even a typed element in the entities
			// namespace is skipped.
			return ChildMergeState.Skipped;
		}
		

		public override void SetParent(ModelActivityGroupElementReference entity, Object parent, String parentChildPropertyName, ImportContext context)
		{			
			context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName,  context);
		}		
		
		
		public override Boolean SupportsUniqueIdentifiers(ImportContext context)
		{
			return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
		}


		public override void SetUuid(ModelActivityGroupElementReference entity, String uuid, ImportContext context)
		{
			context.IElementImportInstance.SetUuid(entity, uuid, context);
		}


		public override String GetUuid(ModelActivityGroupElementReference entity, ImportContext context)
		{
			return context.IElementImportInstance.GetUuid(entity, context);
		}


		public override void SetOuid(ModelActivityGroupElementReference entity, String ouid, ImportContext context)
		{
			context.IElementImportInstance.SetOuid(entity, ouid, context);
		}


		public override String GetOuid(ModelActivityGroupElementReference entity, ImportContext context)
		{
			return context.IElementImportInstance.GetOuid(entity, context);
		}


		public override void SetCuid(ModelActivityGroupElementReference entity, String cuid, ImportContext context)
		{
			context.IElementImportInstance.SetCuid(entity, cuid, context);
		}


		public override String GetCuid(ModelActivityGroupElementReference entity, ImportContext context)
		{
			return context.IElementImportInstance.GetCuid(entity, context);
		}


		public override void SetIsStub(ModelActivityGroupElementReference entity, Boolean value, ImportContext context)
		{
			context.IElementImportInstance.SetIsStub(entity, value, context);
		}


		public override Boolean IsXmiChildElement(String localName, ImportContext context)
		{
			if (context.IElementImportInstance.IsXmiChildElement(localName, context))
			{
				return true;
			}
	        
			return false;
		}
		
		
		/// <summary>
		/// Uses the revision stored for the merge replication point. For example, revision
		/// EntityVersion 3 and current Version 5 mean the target changed after that point, so the
		/// result is true. With no revision at that point the result is false.
		/// </summary>
		public override Boolean CheckForModificationsOnTarget(ModelActivityGroupElementReference entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			ModelActivityGroupElementReferenceRevision targetRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			if (targetRevision != null && targetRevision.EntityVersion < entity.Version)
			{
				return true;
			}
		
			return false;
		}


		public override Boolean CheckEqualityOnAttributes(ModelActivityGroupElementReference entity, Dictionary<String, String> attributes, ImportContext context)
		{
			if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
			{
				return false;
			}

			return true;
		}

		
		/// <summary>
		/// The two references are checked first, then the delegated element references. The first
		/// difference found is returned.
		/// </summary>
		public override ComparisionState CheckEqualityOnReferences(ModelActivityGroupElementReference entity, Dictionary<String, String> references, ImportContext context)
		{
			if (references.ContainsKey("ModelActivityElement"))
			{
				// The file names a target, so an entity without one differs, whatever that target
				// is.
				if (entity.ModelActivityElement == null)
				{
					return ComparisionState.NotEqual; 
				}
				
				String oldModelActivityElementId = references["ModelActivityElement"];
				
				// A present key with a null id skips the id comparison. The entity only has to
				// have some target.
				if (oldModelActivityElementId != null)
				{
					ModelActivityElement expectedModelActivityElement = context.ModelActivityElementImportInstance.QueryNewEntityForOldId(oldModelActivityElementId, context);
					// The old id maps to nothing imported yet, so equality cannot be decided and
					// the caller is told referenced entities are missing rather than not equal.
					if (expectedModelActivityElement == null)
					{
						return ComparisionState.MissingReferencedEntities;
					}
					
					// Targets are compared by the database Id of the mapped entity, not by object
					// identity.
					if (entity.ModelActivityElement.Id != expectedModelActivityElement.Id)
					{
						return ComparisionState.NotEqual;
					}
				}
			}
			else
			{
				// The file has no such reference, so any target on the entity counts as a
				// difference.
				if (entity.ModelActivityElement != null)
				{
					return ComparisionState.NotEqual;
				}
			}
			
			if (references.ContainsKey("ModelActivityGroup"))
			{
				if (entity.ModelActivityGroup == null)
				{
					return ComparisionState.NotEqual; 
				}
				
				String oldModelActivityGroupId = references["ModelActivityGroup"];
				
				if (oldModelActivityGroupId != null)
				{
					AbstractModelActivityGroup expectedModelActivityGroup = context.AbstractModelActivityGroupImportInstance.QueryNewEntityForOldId(oldModelActivityGroupId, context);
					if (expectedModelActivityGroup == null)
					{
						return ComparisionState.MissingReferencedEntities;
					}
					
					if (entity.ModelActivityGroup.Id != expectedModelActivityGroup.Id)
					{
						return ComparisionState.NotEqual;
					}
				}
			}
			else
			{
				if (entity.ModelActivityGroup != null)
				{
					return ComparisionState.NotEqual;
				}
			}
			

			// Only reached when both own references match. Any non-Equal result from the shared
			// element check is passed on unchanged.
			ComparisionState result = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
			if (result != ComparisionState.Equal)
			{
				return result;
			}
			
			return ComparisionState.Equal;
		}

	
		public override ComparisionState PerformPreliminaryFileStreamCheck(ModelActivityGroupElementReference entity,
			XmlReader reader, ImportContext context)
		{
			ComparisionState result = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			if (result != ComparisionState.Equal)
			{
				return result;
			}
		
		    return ComparisionState.Equal;
		}		
		

		public override Boolean CheckEqualityOnFileStreams(ModelActivityGroupElementReference entity, String fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
			{
				return false;
			}

			return true;
		}
		

		/// <summary>
		/// Copies the delegated attributes into a new dictionary. This type adds no attributes of
		/// its own.
		/// </summary>
		public override Dictionary<String, String> GetAttributes(Dictionary<String, String> xmlAttributes, ImportContext context)
		{
			Dictionary<String, String>  result = new Dictionary<String, String> ();
			
			foreach (KeyValuePair<String, String>  resultEntry in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
			{
				result.Add(resultEntry.Key, resultEntry.Value);
			}
			
			
			return result;
		}
		
		
		/// <summary>
		/// Starts from the delegated references and adds the two own names only when the XML
		/// supplies them. Dictionary.Add throws on duplicate keys, so the delegated set must not
		/// already contain either name.
		/// </summary>
		public override Dictionary<String, String> GetReferences(Dictionary<String, String> xmlReferences, ImportContext context)
		{
			Dictionary<String, String>  result = new Dictionary<String, String> ();

			foreach (KeyValuePair<String, String>  resultEntry in context.IElementImportInstance.GetReferences(xmlReferences, context))
			{
				result.Add(resultEntry.Key, resultEntry.Value);
			}
			
			if (xmlReferences.ContainsKey("ModelActivityElement"))
			{
				result.Add("ModelActivityElement", xmlReferences["ModelActivityElement"]);
			}
			
			if (xmlReferences.ContainsKey("ModelActivityGroup"))
			{
				result.Add("ModelActivityGroup", xmlReferences["ModelActivityGroup"]);
			}
			
			return result;
		}


		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
		}

		
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{			
			context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}
		
		
		/// <summary>
		/// value is reset first so it is null whenever the delegated lookup fails.
		/// </summary>
		public override Boolean TryGetValue(String attributeName, String attributeValue, ImportContext context, out Object value)
		{
			value = null;
			if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
			{
				return true;
			}

			return false;
		}
		
		
		/// <summary>
		/// Uses the revision point id of the entity's last revision. The base implementation
		/// applies only when the entity has no revision.
		/// </summary>
		public override Int64 GetLastRevisionId(ModelActivityGroupElementReference entity, ImportContext context)
		{
			ModelActivityGroupElementReferenceRevision result = entity.GetLastRevision(context.NHibernateSession);
			if (result != null)
			{
				return result.ModelActivityGroupElementReferenceRevisionPointId;
			}
			else
			{
				return base.GetLastRevisionId(entity, context);
			}
		}
		

		/// <summary>
		/// Does nothing in OnlyAdditions mode, and also nothing unless conflict resolution is
		/// ConflictDetection.
		/// </summary>
		public override void Initialize(ImportContextBase context)
		{			
			if (context.Configuration.ImportMode != ImportMode.OnlyAdditions)
			{
				if (context.Configuration.ConflictResolutionMode != ConflictResolutionMode.ConflictDetection)
				{
					return;
				}
				
				// Gets the revisions of entities deleted in the target project. Each one is
				// registered with the import information by entity id and revision point id, with
				// the three string identifiers left empty.
				List<ModelActivityGroupElementReferenceRevision> deletedRevisions = ModelActivityGroupElementReferenceRevisionExtension.GetDeletedEntities(null, 
									context.NHibernateSession, context.TargetProjectUuid);
                foreach (ModelActivityGroupElementReferenceRevision entityRevision in deletedRevisions)
                {
                	EntityRevisionImportIdentifier entityRevisionIdentifier = new EntityRevisionImportIdentifier(typeof(ModelActivityGroupElementReference),
                							entityRevision.ModelActivityGroupElementReferenceId, 
                							String.Empty, 
                							String.Empty, 
                							String.Empty,
                							entityRevision.ModelActivityGroupElementReferenceRevisionPointId);
                     context.ImportInformation.AddDeletedEntity(entityRevisionIdentifier);
                }
            }
		}


		/// <summary>
		/// Yields the delegated names first, then the two names read by UpdateRequiredReferences
		/// and CheckEqualityOnReferences. These must stay in step with the dictionary keys used
		/// there.
		/// </summary>
		public override IEnumerable<String> GetReferenceNames(ImportContext context)
		{
			foreach (String referenceName in context.IElementImportInstance.GetReferenceNames(context))
			{
				yield return referenceName;
			}
			
			yield return "ModelActivityElement";
			yield return "ModelActivityGroup";
		}
		
		
		public override IEnumerable<String> GetAttributeNames(ImportContext context)
		{
			foreach (String attributeName in context.IElementImportInstance.GetAttributeNames(context))
			{
				yield return attributeName;
			}
						
			yield break;
		}
		
		
		public override IEnumerable<String> GetSingleChildCollectionNames(ImportContext context)
		{
			foreach (String childCollectionName in context.IElementImportInstance.GetSingleChildCollectionNames(context))
			{
				yield return childCollectionName;
			}
			
			yield break;
		}
		
        
        /// <summary>
        /// Clears the shared element references, then both own references. The entity then matches
        /// the state UpdateRequiredReferences starts from.
        /// </summary>
        public override void ResetRequiredReferences(ModelActivityGroupElementReference entity, ImportContext context)
        {
			context.IElementImportInstance.ResetRequiredReferences(entity, context);

			entity.ModelActivityElement = null;
			entity.ModelActivityGroup = null;
	   }
		
		
		public override void EnsureAttributeExists(Dictionary<String, String> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}
		
		#endregion abstract methods
	}
}
