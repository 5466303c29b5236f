using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityConflicts;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Import handler for variation assets. Almost every step is handed to the
	/// dependency-relationship importer in the context. Only revision checks, child rejection and
	/// deleted-entity collection are handled here.
	/// </summary>
	public class VariationAssetImport : EntityImportBase<VariationAsset, ImportContext>
    {

		
			///This methode updates the required references of the current entity.
			public override RequiredReferencesState UpdateRequiredReferences(VariationAsset entity, object  entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
			{
			// Only NotOk from the shared importer is passed on. Every other state it returns is
			// reported as Ok.
			if(context.IDependsRelationshipImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.NotOk)
			{
				return RequiredReferencesState.NotOk;
			}
				return RequiredReferencesState.Ok;
			}
		 			///This methode updates the attributes of the entity which are not references
			public override void UpdateAttributes(VariationAsset entity, Dictionary<string, string> attributes, ImportContext context)
			{
				context.IDependsRelationshipImportInstance.UpdateAttributes(entity, attributes, context);
			
			}
		 			///This methode reads the information from the reader regarding a file system stream reference.
			public override void ReadFileStreamReference(VariationAsset entity, XmlReader reader, ImportContext context)
			{
				context.IDependsRelationshipImportInstance.ReadFileStreamReference(entity, reader, context);
			}
		 			/// This methode updates the file system stream
     		public override  void UpdateFileStream(VariationAsset entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
			{
				context.IDependsRelationshipImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
				
			}
		 			/// This method updates the references which point or are pointed on this element and the references specific to the actual class
      		public override void UpdateReferences(VariationAsset entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
			{
				context.IDependsRelationshipImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
			}
		 			///This methode will be invoked for each child element
			public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
			{
			// The shared importer handles the child first. Only Created or Updated stop here;
			// every other result falls through to the checks below.
			ChildMergeState vResult = context.IDependsRelationshipImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
			if(vResult == ChildMergeState.Created || vResult == ChildMergeState.Updated)
			{
				return vResult;
			}
			// Children from a foreign namespace are rejected without reading a type name.
			if(xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.UpdateFailed;
			}
			string vChildIdentifier1 = base.GetEntityTypeName(xmlReader);
			// An element in the entities namespace without a type name is treated as malformed
			// input and aborts the import rather than just failing this child.
			if(vChildIdentifier1 == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}
			// A child with a type name that the shared importer did not accept is still reported
			// as a failed update, because this class adds no child kinds of its own.
			return ChildMergeState.UpdateFailed;
			}
		 			///This methode sets the parent to the current entity.
			public override void SetParent(VariationAsset entity, object parent, string parentChildPropertyName, ImportContext context)
			{
				context.IDependsRelationshipImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
			}
		 			///This methode is used to check whether the integrity of persisent entities can be checked based on the uniqueId
			public override bool SupportsUniqueIdentifiers(ImportContext context)
	 		{
	 			return context.IDependsRelationshipImportInstance.SupportsUniqueIdentifiers(context);
	 		}
		 			/// This methode sets the uuid property of the current entity.
      		public override void SetUuid(VariationAsset entity, string uuid, ImportContext context)
			{
				context.IDependsRelationshipImportInstance.SetUuid(entity, uuid, context);
			}
		 			/// This methode returns the uuid property of the entity.
			public override string GetUuid(VariationAsset entity, ImportContext context)
			{
				return context.IDependsRelationshipImportInstance.GetUuid(entity, context);
			}
		 			///This methode will set the optimistic unique id.
			public override void SetOuid(VariationAsset entity, string ouid, ImportContext context)
			{
				context.IDependsRelationshipImportInstance.SetOuid(entity, ouid, context);
			}
		 			/// This methode returns the optimistic unique id.
			public override string GetOuid(VariationAsset entity, ImportContext context)
			{
				return context.IDependsRelationshipImportInstance.GetOuid(entity, context);
			}
		 			/// This methode sets the compare unique id.
      		public override void SetCuid(VariationAsset entity, string cuid, ImportContext context)
			{
				context.IDependsRelationshipImportInstance.SetCuid(entity, cuid, context);
			}
		 			/// This methode returns the compare unique id.
			public override string GetCuid(VariationAsset entity, ImportContext context)
			{
				return context.IDependsRelationshipImportInstance.GetCuid(entity, context);
			}
		 			///This methode is used to set an entity to the stub mode or to change the stub mode.
			public override void SetIsStub(VariationAsset entity, bool value, ImportContext context)
			{
				context.IDependsRelationshipImportInstance.SetIsStub(entity, value, context);
	 		}
		 			///This method is used to check if the current entity can be found by the given name.
			public override bool IsXmiChildElement(string localName, ImportContext context)
	 		{
	 			
			// A name is accepted only if the shared importer accepts it, since this class defines
			// no child element names of its own.
			if(context.IDependsRelationshipImportInstance.IsXmiChildElement(localName, context))
			{
			return true;
			}
						return false;
	 		}
		 			///This verifies that a persistent entity which was created on the same target system, is still ok.
		 			///A check needs to be done based on the last revision.
		 			///Depending on the value of the Optimistic Unique Id, we need to check:
		 			/// the Conflit Resolution Mode =  CurrentWins => Check if modifications were done on target system.
		 			/// the Conflit Resolution Mode = ForeignWins => Check if modifications were done on source system.
			public override bool CheckForModificationsOnTarget(VariationAsset entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
			{
			// This is the revision recorded at the replication point of the last merge. If no such
			// revision exists, the entity counts as unmodified on the target.
			VariationAssetRevision revisionAtMergePoint = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			if(revisionAtMergePoint != null)
			{
			// A lower version stored at the merge point means the entity was saved again
			// afterwards. For example, a revision with version 3 and a current version of 5
			// reports a modification; equal versions report none.
			if(revisionAtMergePoint.EntityVersion < entity.Version)
			{
			return true;
			}
			}
			return false;
			}
		 			///This method checks if the current model element and matched model element are equal on the level of the xml attributes, excluding references.
			public override bool CheckEqualityOnAttributes(VariationAsset entity, Dictionary<string, string> attributes, ImportContext context)
			{
				if(!context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
			{
			return false;
			}
			return true;
			}
		 			///This method checks if the current model element and matched model element are equal on the level of the xml reference attributes.
			public override ComparisionState CheckEqualityOnReferences(VariationAsset entity, Dictionary<string, string> references, ImportContext context)
			{
				ComparisionState vParentResult = context.IDependsRelationshipImportInstance.CheckEqualityOnReferences(entity, references, context);
				// Any non-equal state, whatever its kind, is passed on unchanged.
				if(vParentResult != ComparisionState.Equal)
				{
					return vParentResult;
				}
			return ComparisionState.Equal;
	 		}
		 			/// A preliminary check if any file system streams should be checked for equality. 
		 			/// Without this method, empty streams could be traversed.
			public override ComparisionState PerformPreliminaryFileStreamCheck(VariationAsset entity, XmlReader reader, ImportContext context)
			{
				// A non-equal preliminary result stops the file stream comparison from going any
				// further.
				ComparisionState vParentResult = context.IDependsRelationshipImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
				if(vParentResult != ComparisionState.Equal)
				{
					return vParentResult;
				}
			return ComparisionState.Equal;
			}
		 			///This method checks the file streams.
     		public override bool CheckEqualityOnFileStreams(VariationAsset entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
			{
			if(!context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
			{
				return false;
			}
				return true;
	 		}
		 			///This method returns the normalized identifiers of an entity. This is used for WriteBack to create folder with normalized names.
			public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
			{
				// The entries are copied into a new dictionary, so callers can change the result
				// without touching the shared importer's dictionary. Duplicate keys cannot occur
				// because the source is itself a dictionary.
				Dictionary<string, string> result = new Dictionary<string, string>();
				foreach(var vParentEntry in context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context))
				{
					result.Add(vParentEntry.Key, vParentEntry.Value);
				}
				return result;
			}
		 			///This methode returns the values of the references, which are used as identifiers. This is used for the WriteBack to create folders with normalized names.
			public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
			{
				// The result is copied the same way as for attributes, so the returned dictionary
				// belongs to the caller.
				Dictionary<string, string> result = new Dictionary<string, string>();
				foreach(var vParentEntry in context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context))
				{
					result.Add(vParentEntry.Key, vParentEntry.Value);
				}
				return result;
			}
		 			///This methode reads all child entities of the given entityIdentifier
			public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
			{
				context.IDependsRelationshipImportInstance.ReadChildEntities(entityIdentifier, context);
			}
		 			///Removes the children of the given entityIdentifier.
			public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
			{
			context.IDependsRelationshipImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
			}
		 			/// This method returns a reference or attribute(simple) value.
			public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out Object value)
			{
			value = null;
				if(context.IDependsRelationshipImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
			{
				return true;
			}
			return false;
			}
		 			/// This method is used to get the revision id of the last import. This is needed to determine if an element was modifified this is useful in the context of clearconflict tool
			public override long GetLastRevisionId(VariationAsset entity, ImportContext context)
			{
			// The revision point of the newest revision is returned, not a revision id.
			VariationAssetRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
			if(lastRevision != null)
			{
				return  lastRevision.VariationAssetRevisionPointId;
			}
			// An entity with no stored revision falls back to the base implementation.
			return base.GetLastRevisionId(entity, context);
			}
		 			///In initialized it is possible to persits values that are initialize for later access during deserialization of each element
			public override void Initialize(ImportContextBase context)
			{
			// Deleted entities are collected only for non-delivery imports where the foreign side
			// wins. In every other mode nothing is recorded, so the merge never sees target-side
			// deletions of variation assets.
			if(context.Configuration.ImportMode != ImportMode.Delivery && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.ForeignWins)
			{
				// The cast null only selects the VariationAsset overload of the extension method;
				// no entity instance is read. Deleted revisions are looked up once per import for
				// the whole target project.
				var deletedRevisions = VariationAssetRevisionExtension.GetDeletedEntities((VariationAsset)null, context.NHibernateSession, context.TargetProjectUuid);
				foreach(VariationAssetRevision deletedRevision in deletedRevisions)
				{
					// Only the type, entity id and revision point id identify the deletion. The
					// uuid, ouid and cuid slots are left empty because the revision record
					// supplies none of them here.
					EntityRevisionImportIdentifier vEntityRevisionImportIdentifier = new EntityRevisionImportIdentifier(typeof(VariationAsset),deletedRevision.VariationAssetId, String.Empty, String.Empty, String.Empty, deletedRevision.VariationAssetRevisionPointId);
					context.ImportInformation.AddDeletedEntity(vEntityRevisionImportIdentifier);
				}
			}
			}
		 			/// An enumeration of reference names used during the read process.
			public override IEnumerable<string> GetReferenceNames(ImportContext context)
		 	{
		 		// This is an iterator, so the shared importer is queried only when the caller
		 		// enumerates, and again on each enumeration.
		 		foreach(var vBaseEntry in context.IDependsRelationshipImportInstance.GetReferenceNames(context))
		 		{
		 			yield return vBaseEntry;
		 		}
		 	}
		 			/// An enumeration of attribute names used during the read process.
			public override IEnumerable<string> GetAttributeNames(ImportContext context)
		 	{
		 		// This call is deferred in the same way and runs only when the result is
		 		// enumerated.
		 		foreach(var vBaseEntry in context.IDependsRelationshipImportInstance.GetAttributeNames(context))
		 		{
		 			yield return vBaseEntry;
		 		}
				
		 	}
		 			///An enumeration of single child element names used during the read process.
			public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
	 		{
	 			// This call is deferred in the same way and runs only when the result is
	 			// enumerated.
	 			foreach(var vBaseEntry in  context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context))
	 			{
	 				yield return vBaseEntry;
	 			}
	 		}
		 		///Resets the required references of the entity.
			public override void ResetRequiredReferences(VariationAsset entity, ImportContext context)
			{
				context.IDependsRelationshipImportInstance.ResetRequiredReferences(entity, context);
	 		}
		 		///This methode makes sure the given attribute exists in the collection if not add it in order to make the conversation work
			public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
			{
				// No attributes specific to variation assets are added beyond those the base
				// ensures.
				base.EnsureAttributeExists(attributes, context);
			}
		 		
    }
	
}
