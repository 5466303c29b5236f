using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	///  IAbstractDiagramRegionNodeReference entity import/export API.
	/// </summary>
	public class IAbstractDiagramRegionNodeReferenceImport : EntityImportBase<IAbstractDiagramRegionNodeReference, ImportContext>
    {
		
		#region Automatically generated methods


		/// <summary>
		/// Updates all required references of the entity.
		/// As IAbstractDiagramRegionNodeReference has declared
		/// required references, this method will check whether all
		/// required references are available in the import context. If any
		/// of the required references is not available in the context,
		/// the call to context.AddDependentUnsavedEntity
		/// will also store the reference information of the current
		/// unsaved entity in the context (parameters will not be stored).
		/// In such cases, this method will return NotUpdated, thus avoiding
		/// that calls to this.Save() will store dummy entities as
		/// required entities being not available in context on import
		/// will be automatically created.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(
		    IAbstractDiagramRegionNodeReference entity, 
	        object entityId,
	        string oldId,
	        EntityIdentifier parentEntity,
	        string parentChildPropertyName,
			Dictionary<string, string> references, 
			XmlReader xmlReader,
			ElementImportMode elementImportMode, 
			ImportContext context)
		{		
			//updates the references of superclient IDiagramElement
			RequiredReferencesState superResult = context.IDiagramElementImportInstance.UpdateRequiredReferences(
			    entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context);
			
			// The superclient's required references must resolve first. If they are deferred, this
			// entity stays deferred too and the region reference is not examined.
			if (superResult == RequiredReferencesState.NotUpdated)
			{
				return RequiredReferencesState.NotUpdated;
			}			
			
			// Ensure that required references of this entity class can be updated
			
			// updates the required references of the entity type 'AbstractDiagramRegion'
			
			IAbstractDiagramRegion abstractdiagramregion = null;
			// Without an "AbstractDiagramRegion" key the local stays null, and the assignment
			// below clears any existing region on the entity.
			if (references.ContainsKey("AbstractDiagramRegion"))
			{
				string AbstractDiagramRegionId = references["AbstractDiagramRegion"];
			
				// An invalid region id ends the update here as Updated, so AbstractDiagramRegion
				// is left unchanged and no dependency is recorded. Only a missing but valid region
				// defers the entity below.
				if (!CheckReferenceIsValid(entity, entityId, oldId, AbstractDiagramRegionId, parentEntity, references, context))
				{
					return RequiredReferencesState.Updated;
				}
				
				
				// The lookup maps the region's id from the exchange file to the entity created for
				// it in this import. A null result means that region has not been saved yet.
				abstractdiagramregion = context.IAbstractDiagramRegionImportInstance.QueryNewEntityForOldId(AbstractDiagramRegionId, context);	
			
				// If the required reference was not found in the context,
				// we add references to the current entity, so that the update
				// can be done as soon as the entity was saved/imported.
				if (abstractdiagramregion == null)
				{
					// The region has not been imported yet, so this entity is parked in the
					// context under the region's old id and returns NotUpdated. Saving it now
					// would create a dummy region in its place.
					context.AddDependentUnsavedEntity(AbstractDiagramRegionId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
					return RequiredReferencesState.NotUpdated;
				}
				else
				{
				    // Once the region resolves, any earlier deferral for this entity under that
				    // region id is dropped, so the entity is not processed again when the region
				    // is saved.
				    context.RemoveDependentUnsavedEntityIfExists(AbstractDiagramRegionId, oldId, parentEntity, xmlReader);
				}
			}			
			
			// Now set all required references of the entity type 'AbstractDiagramRegion'
			entity.AbstractDiagramRegion = abstractdiagramregion;
			
			
			// state of required references has been updated
			return RequiredReferencesState.Updated;
		}
		
		


		/// <summary>
		/// Updates all attributes of the entity from given attribute
		/// values dictionary.
		/// </summary>
		///
		public override void UpdateAttributes(
			IAbstractDiagramRegionNodeReference entity, 
            Dictionary<string, string> attributes,
			ImportContext context)
		{
			// updates all attributes of the direct superclient IDiagramElement
			context.IDiagramElementImportInstance.UpdateAttributes(
				entity, attributes, context);
		}
		
		
		public override void ReadFileStreamReference(IAbstractDiagramRegionNodeReference entity,  
			XmlReader reader,
			ImportContext context)
		{	    
			context.IDiagramElementImportInstance.ReadFileStreamReference(entity, reader, context);
		}
		
		
		public override void UpdateFileStream(IAbstractDiagramRegionNodeReference entity, string fileStreamColumnName, 
		    XmlReader reader, ImportContext context)
		{	    
			context.IDiagramElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}		
		

		/// <summary>
		/// Updates an entity's references from given reference information.
		/// </summary>

		public override void UpdateReferences(IAbstractDiagramRegionNodeReference entity, string oldId, 
		    Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			// read references from the commit element of the direct superclient IDiagramElement
			context.IDiagramElementImportInstance.UpdateReferences(
			    entity, oldId, references, removeReferences, context);
		}

        /// <summary>
        /// Offers merging an child element of the entity.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader,
			EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid,
				ImportContext context, ElementImportMode parentImportMode)
		{
             // merge xml child of direct superclient IDiagramElement
			ChildMergeState superResult = context.IDiagramElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, 
					context, parentImportMode);			

			// ElementNotNeeded and ElementMatches from the superclient end the merge of this
			// child. Any other result falls through to the handling of this type.
			if (superResult == ChildMergeState.ElementNotNeeded 
					|| superResult == ChildMergeState.ElementMatches)
			{
				return superResult;
			}
			
            // xml child of this entity
			if (xmlReader.NamespaceURI == context.Configuration.EntitiesNamespace)
			{
				//check type of entity being imported matches the type expected in parent
			    if (GetEntityTypeName(xmlReader) == null)
			    {
			        // Any child element in the entities namespace must carry a type name,
			        // otherwise the import stops.
			        throw new ImportException("Child entity must provide a type name.");
			    }
			
            
			}

			// Children from any other namespace, and typed children in the entities namespace, are
			// reported as processed.
			return ChildMergeState.ElementProcessed;
		}

		/// <summary>
		/// Sets the parent entity of the entity.
		/// </summary>
		/// <remarks>
		/// Sets the parentInstance over an inherited setParent method from
		/// the direct parent.
		/// </remarks>
		public override void SetParent(IAbstractDiagramRegionNodeReference entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			// The parent is set entirely by the superclient handler. This type adds no parent
			// property of its own.
			context.IDiagramElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}
		
		 /// <summary>
        /// Returns whether the given entity type supports unique identifiers and therefore
        /// can be imported/exported by UIDs and changed in place.
        /// </summary>
        /// <returns>true, if the type supports unique identifiers, false otherwise.</returns>
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
		    // Support for unique identifiers follows the superclient, so all the uid accessors
		    // below are valid exactly when it allows them.
		    return context.IDiagramElementImportInstance.SupportsUniqueIdentifiers(context);;
		}
		
        /// <summary>
        /// Sets the UUID of the given entity.
        /// Method can only be called if entity type supports UUIDs.
        /// </summary>
        public override void SetUuid(IAbstractDiagramRegionNodeReference entity, string uuid, ImportContext context)
        {
            context.IDiagramElementImportInstance.SetUuid(entity, uuid, context);
        }

        /// <summary>
        /// Gets the UUID of the given entity.
        /// Method can only be called if entity type supports UUIDs.
        /// </summary>
        public override string GetUuid(IAbstractDiagramRegionNodeReference entity, ImportContext context)
        {
            return context.IDiagramElementImportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Sets the OUID of the given entity.
        /// Method can only be called if entity type supports UUIDs.
        /// </summary>
        public override void SetOuid(IAbstractDiagramRegionNodeReference entity, string ouid, ImportContext context)
        {
            context.IDiagramElementImportInstance.SetOuid(entity, ouid, context);
        }

        /// <summary>
        /// Gets the OUID of the given entity.
        /// Method can only be called if entity type supports UUIDs.
        /// </summary>
        public override string GetOuid(IAbstractDiagramRegionNodeReference entity, ImportContext context)
        {
            return context.IDiagramElementImportInstance.GetOuid(entity, context);
        }		
        /// <summary>
        /// Sets the CUID of the given entity.
        /// Method can only be called if entity type supports UUIDs.
        /// </summary>
        public override void SetCuid(IAbstractDiagramRegionNodeReference entity, string cuid, ImportContext context)
        {
            context.IDiagramElementImportInstance.SetCuid(entity, cuid, context);
        }

        /// <summary>
        /// Gets the CUID of the given entity.
        /// Method can only be called if entity type supports UUIDs.
        /// </summary>
        public override string GetCuid(IAbstractDiagramRegionNodeReference entity, ImportContext context)
        {
            return context.IDiagramElementImportInstance.GetCuid(entity, context);
        }
        
        /// <summary>
        /// Sets the isStub flag of the entity.
        /// Method can only be called if entity type supports isStub marker.
        /// </summary>
        public override void SetIsStub(IAbstractDiagramRegionNodeReference entity, bool value, ImportContext context)
        {
            context.IDiagramElementImportInstance.SetIsStub(entity, value, context);
        }
		
		/// <summary>
		/// Checks whether the given XML element name matches a processable XML child element name.
		/// To be used for skipping unprocessable XML elements.
		/// </summary>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			// check whether child xml element matches child of direct superclient IDiagramElement
			if (context.IDiagramElementImportInstance.IsXmiChildElement(localName, context)) 
			{
				// This type declares no XML child elements of its own, so only the superclient's
				// names are accepted.
				return true;
			}
			  
			return false;
		}		
		
        /// <summary>
        /// Checks whether the entity was modified on the target after the given
        /// merge replication point.
        /// </summary>
        /// <param name="context">the import context.</param>
        /// <returns>true, if the entity was modified after the replication point, false otherwise.</returns>
        public override bool CheckForModificationsOnTarget(IAbstractDiagramRegionNodeReference entity, 
            ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
			// The code snippet below checks if the version of the revision is lower than the version of the entity
			IAbstractDiagramRegionNodeReferenceRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			// The entity counts as modified on the target only if a revision exists for the merge
			// replication point and its EntityVersion is below the current Version. For example,
			// revision version 3 against entity version 5 gives true. If there is no revision for
			// that point, the result is false.
			if (revision != null && revision.EntityVersion < entity.Version)
			{
				return true;
			}
			
			return false;
        }		
		
		
		
		/// <summary>
		/// Checks whether all attributes of the entity have the same values
		/// as the ones given in the attributes dictionary.
		/// </summary>
		public override bool CheckEqualityOnAttributes(IAbstractDiagramRegionNodeReference entity, 
            Dictionary<string, string> attributes,
			ImportContext context)
		{
			// checks attributes of the direct superclient IDiagramElement
			if (!context.IDiagramElementImportInstance.CheckEqualityOnAttributes(
				entity, attributes, context))
			{
				// There are no attributes specific to this type, so the superclient's result is
				// final.
				return false;
			}
			
			// consider entity equal; all attributes are equal
			return true;
		}		
		
		
		/// <summary>
		/// Checks whether all references of the entity are set to entities
		/// with the same IDs as given in the references dictionary.
		/// </summary>
		public override ComparisionState CheckEqualityOnReferences(
		    IAbstractDiagramRegionNodeReference entity, Dictionary<string, string> references, ImportContext context)
		{
			// The comparison is symmetric. If the file has a region id, the stored entity must
			// have a region with the same resolved Id. If the file has none, the stored entity
			// must have none either.
			if (references.ContainsKey("AbstractDiagramRegion"))
			{
				// checks reference values of reference abstractdiagramregion
				if (entity.AbstractDiagramRegion == null)
				{
				    return ComparisionState.NotEqual;
				}
				
				string AbstractDiagramRegionId = references["AbstractDiagramRegion"];
				// A key with a null value skips the id comparison, so any stored region is then
				// accepted as equal.
				if (AbstractDiagramRegionId != null)
				{
					IAbstractDiagramRegion abstractdiagramregionTarget = context.IAbstractDiagramRegionImportInstance.
						QueryNewEntityForOldId(AbstractDiagramRegionId, context);
					if (abstractdiagramregionTarget == null)
					{
						// The region from the file cannot be resolved yet, so equality is reported
						// as Unknown rather than NotEqual.
						return ComparisionState.Unknown;
					}
					// Ids are compared on the resolved target entity, not on the id from the file,
					// because the old and new ids differ after import.
					if (entity.AbstractDiagramRegion.Id != abstractdiagramregionTarget.Id)
					{
						return ComparisionState.NotEqual;
					}
				}
			}
			else
			{
				// checks null value of reference abstractdiagramregion in comparision to reference value in as-is model
				if (entity.AbstractDiagramRegion != null)
				{
					return ComparisionState.NotEqual;
				}
			}			
			
			// checks references of the direct superclient IDiagramElement
			ComparisionState equalOnReferenceValues = context.IDiagramElementImportInstance.
				CheckEqualityOnReferences(entity, references, context);
			// The region reference is checked before the superclient's references. The first
			// result that is not Equal, including Unknown, is returned as is.
			if (equalOnReferenceValues != ComparisionState.Equal)
			{
				return equalOnReferenceValues;
			}

			// all references are considered equal
			return ComparisionState.Equal;
		}	
				
		/// <summary>
		/// Performs a preliminary check of the file stream attributes using the reader.
		/// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(IAbstractDiagramRegionNodeReference entity, 
			XmlReader reader, ImportContext context)
		{
			// checks file streams of the direct superclient IDiagramElement
			ComparisionState innerResult = context.IDiagramElementImportInstance.PerformPreliminaryFileStreamCheck(
				entity, reader, context);
			// The superclient result is passed on unchanged when it is not Equal, for example
			// Unknown.
			if (innerResult != ComparisionState.Equal)
			{
				return innerResult;
			}

			// consider entity equal; checks of all file streams have resulted in equality
			return ComparisionState.Equal;
		}
		
		/// <summary>
		/// Checks equality on all file stream attributes of an entity.
		/// </summary>
		public override bool CheckEqualityOnFileStreams
			(IAbstractDiagramRegionNodeReference entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			// checks file streams of the direct superclient IDiagramElement
			if (!context.IDiagramElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
			{
				return false;
			}
			
			// consider entity equal; checks of all file streams have resulted in equality
			return true;
		}		
		
		
		/// <summary>
		/// Gets the attributes of the entity as text values.
		/// </summary>
		public override Dictionary<string, string> GetAttributes(
			Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			Dictionary<string, string> attributes = new Dictionary<string, string>();
						
			// read attributes from the xml element of the direct superclient IDiagramElement
			foreach (KeyValuePair<string, string> attribute
				in context.IDiagramElementImportInstance.GetAttributes(
							xmlAttributes, context))
			{
				// Dictionary.Add throws on a duplicate key, so the superclient's attribute names
				// must be unique. This type adds no attributes of its own.
				attributes.Add(attribute.Key,  attribute.Value);
			}
			
			return attributes;
		}

		/// <summary>
		/// Gets the references of the entity as text values of non-null
		/// attribute values.
		/// </summary>
		public override Dictionary<string, string> GetReferences(
			Dictionary<string, string> xmlReferences,
			ImportContext context)
		{
			Dictionary<string, string> references = new Dictionary<string, string>();			
			
			// read references from the xml element of the direct superclient IDiagramElement
			foreach (KeyValuePair<string, string> reference
				in context.IDiagramElementImportInstance.GetReferences(
							xmlReferences, context))
			{
				// Dictionary.Add throws on a duplicate key. If the superclient ever returned
				// "AbstractDiagramRegion", the add below would throw.
				references.Add(reference.Key,  reference.Value);
			}
			
			// read references from the xml element of the entity type IAbstractDiagramRegionNodeReference
			
			if (xmlReferences.ContainsKey("AbstractDiagramRegion"))
			{
				// add a reference for reference abstractdiagramregion
				references.Add("AbstractDiagramRegion", xmlReferences["AbstractDiagramRegion"]);
			}
			
			
			// The result holds the superclient's references plus "AbstractDiagramRegion", but only
			// when the file supplies it.
			return references;
		}		
				
		/// <summary>
		/// Reads all child entities needed for entitiy's deletion.
		/// </summary>
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			context.IDiagramElementImportInstance.ReadChildEntities(entityIdentifier, context);
		}
		
		
		
		/// <summary>
		/// Removes all children beloning to the entity and being revisioned after
		/// the passed revision.
		/// </summary>
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{		    
			// Removal of children revisioned after the replication point is handled entirely by
			// the superclient handler.
			context.IDiagramElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}		

		
		/// <summary>
		/// Tries to find the value of an attribute in the entity or its children.
		/// </summary>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			// The out value is only meaningful when true is returned. This type has no attributes
			// of its own, so the lookup goes only to the superclient.
			value = null;
			if (context.IDiagramElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
			{
				return true;
			}			
			return false;
		}		

		
		public override long GetLastRevisionId(IAbstractDiagramRegionNodeReference entity, ImportContext context)
		{
			// The id returned is the revision point of the latest revision. It falls back to the
			// base implementation only when the entity has no revision at all.
			IAbstractDiagramRegionNodeReferenceRevision revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null)
			{
				return revision.IAbstractDiagramRegionNodeReferenceRevisionPointId;
			}
		    
			return base.GetLastRevisionId(entity, context);
		}
		
		public override void Initialize(ImportContextBase context)
		{
			// Deleted entities are collected only for non-primary imports that resolve conflicts
			// by create and delete. In all other modes nothing is recorded.
			if (context.Configuration.ImportMode != ImportMode.Primary &&
			    context.Configuration.ConflictResolutionMode == ConflictResolutionMode.CreateDelete)
			{
		        // The null entity argument only selects the extension method's type. Deletions are
		        // read for the whole target project.
		        foreach (IAbstractDiagramRegionNodeReferenceRevision deletedRevision in IAbstractDiagramRegionNodeReferenceRevisionExtension.GetDeletedEntities(
		            (IAbstractDiagramRegionNodeReference)null, context.NHibernateSession, context.TargetProjectUuid)) 
		        {
			        // Deleted revisions carry no uid values here, so empty strings are passed for
			        // them. Only the entity id and revision point id identify the deletion.
			        EntityRevisionImportIdentifier identifier = new EntityRevisionImportIdentifier(
						typeof(IAbstractDiagramRegionNodeReference), deletedRevision.IAbstractDiagramRegionNodeReferenceId, 
						string.Empty, string.Empty, string.Empty, deletedRevision.IAbstractDiagramRegionNodeReferenceRevisionPointId);
 		       
		            context.ImportInformation.AddDeletedEntity(identifier);
		        }
		    }
		}

		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
		    foreach (string referenceName in context.IDiagramElementImportInstance.GetReferenceNames(context))
		    {
		        yield return referenceName;
		    }
		    
		    // Reference names come from the superclient first and this type's own region reference
		    // last. That mirrors GetReferences.
		    yield return "AbstractDiagramRegion";
		}

		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
		    foreach (string attributeName in context.IDiagramElementImportInstance.GetAttributeNames(context))
		    {
		        yield return attributeName;
		    }
		    
		}
		
		
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
		    foreach (string childCollectionName in context.IDiagramElementImportInstance.GetSingleChildCollectionNames(context))
		    {
		        yield return childCollectionName;
		    }
		    
		}			
		
		public override void ResetRequiredReferences(IAbstractDiagramRegionNodeReference entity, ImportContext context)
		{
		    // The superclient's required references are reset first, and then the region reference
		    // is cleared. This mirrors the order used in UpdateRequiredReferences.
		    context.IDiagramElementImportInstance.ResetRequiredReferences(entity, context);
			
			// unset all required references of the entity type 'AbstractDiagramRegion'
			entity.AbstractDiagramRegion = null;			
		}
		
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			// This type adds no required attributes, so only the base checks apply.
			base.EnsureAttributeExists(attributes, context);
		}		
		
		#endregion

    }
}
