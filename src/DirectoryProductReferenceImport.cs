/*
 * Imports DirectoryProductReference entities from XMI by passing most steps to
 * context.IElementImportInstance and adding handling for the ReferencedDirectoryProduct reference.
 * GetReferences and GetReferenceNames expose that reference key. UpdateRequiredReferences resolves
 * the key's old id to the newly imported DirectoryProduct through
 * context.DirectoryProductImportInstance, and parks the entity as Binding while that target is not
 * yet imported. CheckEqualityOnReferences compares the reference by Id, and
 * ResetRequiredReferences clears it. Revision queries on context.NHibernateSession supply the last
 * revision point id, detect modifications on the target and, in Initialize, collect deleted
 * entities for merge imports.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using NHibernate;
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class DirectoryProductReferenceImport: EntityImportBase<DirectoryProductReference, ImportContext>
	{
		/// <summary>
		/// The base element import runs first, and a Binding result from it is returned at once. If
		/// the ReferencedDirectoryProduct old id has no imported entity yet, the entity is recorded
		/// as a dependent of that old id through AddDependentUnsavedEntity and Binding is returned.
		/// Once the target resolves, any earlier dependency record for this pair is removed before
		/// the property is assigned.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(DirectoryProductReference entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Binding)
				return RequiredReferencesState.Binding;
			DirectoryProduct referencedDirectoryProduct = null;
			if (references.ContainsKey("ReferencedDirectoryProduct"))
			{
				string referencedDirectoryProductOldId = references["ReferencedDirectoryProduct"];
				// An invalid reference ends here with Valid and leaves ReferencedDirectoryProduct
				// as it was, without assigning it.
				if (!CheckReferenceIsValid(entity, entityId, oldId, referencedDirectoryProductOldId, parentEntity, references, context))
					return RequiredReferencesState.Valid;
				referencedDirectoryProduct = context.DirectoryProductImportInstance.QueryNewEntityForOldId(referencedDirectoryProductOldId, context);
				if(referencedDirectoryProduct == null)
				{
					context.AddDependentUnsavedEntity(referencedDirectoryProductOldId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
					return RequiredReferencesState.Binding;
				}
				context.RemoveDependentUnsavedEntityIfExists(referencedDirectoryProductOldId, oldId, parentEntity, xmlReader);
			}
			// Both paths reach this line: an absent key assigns null and clears any earlier
			// reference, and a resolved key assigns the new entity.
			entity.ReferencedDirectoryProduct = referencedDirectoryProduct;
			return RequiredReferencesState.Valid;
		}
		public override void UpdateAttributes(DirectoryProductReference entity, Dictionary<string, string> attributes, ImportContext context)
		{
			context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
		}
		public override void ReadFileStreamReference(DirectoryProductReference entity, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
		}
		public override void UpdateFileStream(DirectoryProductReference entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}
		public override void UpdateReferences(DirectoryProductReference entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
		}
		/// <summary>
		/// The base import gets the first chance, and its Merged or Aborted result is passed on.
		/// Elements outside the entities namespace are NotFound. An element in that namespace
		/// without a type name raises an ImportException. Otherwise the result is still NotFound,
		/// because this importer handles no child elements of its own.
		/// </summary>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			ChildMergeState state = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
			if (state == ChildMergeState.Merged || state == ChildMergeState.Aborted)
				return state;
			else if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
				return ChildMergeState.NotFound;
			if (GetEntityTypeName(xmlReader) == null)
				throw new ImportException("Child entity must provide a type name.");
				
			return ChildMergeState.NotFound;
		}
		public override void SetParent(DirectoryProductReference entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
		}
		public override void SetUuid(DirectoryProductReference entity, string uuid, ImportContext context)
		{
			context.IElementImportInstance.SetUuid(entity, uuid, context);
		}
		public override string GetUuid(DirectoryProductReference entity, ImportContext context)
		{
			return context.IElementImportInstance.GetUuid(entity, context);
		}
		public override void SetOuid(DirectoryProductReference entity, string ouid, ImportContext context)
		{
			context.IElementImportInstance.SetOuid(entity, ouid, context);
		}
		public override string GetOuid(DirectoryProductReference entity, ImportContext context)
		{
			return context.IElementImportInstance.GetOuid(entity, context);
		}
		public override void SetCuid(DirectoryProductReference entity, string cuid, ImportContext context)
		{
			context.IElementImportInstance.SetCuid(entity, cuid, context);
		}
		public override string GetCuid(DirectoryProductReference entity, ImportContext context)
		{
			return context.IElementImportInstance.GetCuid(entity, context);
		}
		public override void SetIsStub(DirectoryProductReference entity, bool value, ImportContext context)
		{
			context.IElementImportInstance.SetIsStub(entity, value, context);
		}
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			if (context.IElementImportInstance.IsXmiChildElement(localName, context))
				return true;
			return false;
		}
		/// <summary>
		/// Reports a modification on the target when the revision stored at the merge replication
		/// point has an older EntityVersion than the entity's current Version. For example,
		/// revision version 3 against current version 5 returns true. If no revision exists at that
		/// point, the result is false.
		/// </summary>
		public override bool CheckForModificationsOnTarget(DirectoryProductReference entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			DirectoryProductReferenceRevision targetRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			
			if(targetRevision != null && targetRevision.EntityVersion < entity.Version)
				return true;
			return false;
		}
		public override bool CheckEqualityOnAttributes(DirectoryProductReference entity, Dictionary<string, string> attributes, ImportContext context)
		{
			if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
				return false;
			return true;
		}
		/// <summary>
		/// NotEqual when only one side (the incoming data or the entity) has the reference.
		/// NotPossible when the referenced old id has no imported counterpart yet, so no Id can be
		/// compared. A null old id under the key skips the Id check. Only after this type's
		/// reference matches does the base comparison decide the result.
		/// </summary>
		public override ComparisionState CheckEqualityOnReferences(DirectoryProductReference entity, Dictionary<string, string> references, ImportContext context)
		{
			if (references.ContainsKey("ReferencedDirectoryProduct"))
			{
				if (entity.ReferencedDirectoryProduct == null)
					return ComparisionState.NotEqual;
				else
				{
					string referencedDirectoryProductOldId = references["ReferencedDirectoryProduct"];
					if (referencedDirectoryProductOldId != null)
					{
						DirectoryProduct comparisionPartner = context.DirectoryProductImportInstance.QueryNewEntityForOldId(referencedDirectoryProductOldId, context);
						if (comparisionPartner == null)
							return ComparisionState.NotPossible;
						if (entity.ReferencedDirectoryProduct.Id != comparisionPartner.Id)
							return ComparisionState.NotEqual;
					}
				}
			}
			else if (entity.ReferencedDirectoryProduct != null)
				return ComparisionState.NotEqual;
			
			ComparisionState superClassResult = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
			if (superClassResult != ComparisionState.Equal)
				return superClassResult;
			return ComparisionState.Equal;
		}
		
		/// <summary>
		/// Passes through any non-Equal base result unchanged; this type adds no file stream checks
		/// of its own.
		/// </summary>
		public override ComparisionState PerformPreliminaryFileStreamCheck(DirectoryProductReference entity, XmlReader reader, ImportContext context)
		{
			ComparisionState result = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			if (result != ComparisionState.Equal)
				return result;
			return ComparisionState.Equal;
		}
		
		public override bool CheckEqualityOnFileStreams(DirectoryProductReference entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
				return false;
			return true;
		}
		/// <summary>
		/// Copies the base attributes into a new dictionary; this type adds no attributes of its
		/// own.
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			Dictionary<string, string> attributes = new Dictionary<string, string>();
			foreach (KeyValuePair<string, string> keyValuePair in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
			{
				attributes.Add(keyValuePair.Key, keyValuePair.Value);
			}
			return attributes;
		}
		/// <summary>
		/// The base references come first and ReferencedDirectoryProduct is appended when present.
		/// Dictionary.Add throws if the base result already holds that key.
		/// </summary>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			Dictionary<string, string> references = new Dictionary<string, string>();
			foreach (KeyValuePair<string, string> keyValuePair in context.IElementImportInstance.GetReferences(xmlReferences, context))
			{
				references.Add(keyValuePair.Key, keyValuePair.Value);
			}
			if (xmlReferences.ContainsKey("ReferencedDirectoryProduct")) references.Add("ReferencedDirectoryProduct", xmlReferences["ReferencedDirectoryProduct"]);
			
			return references;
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
		/// The result comes entirely from the base import, since this type converts no attribute
		/// values of its own.
		/// </summary>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;
			
			if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
				return true;
			return false;
		}
		
		/// <summary>
		/// Uses the revision point id of the entity's latest revision, and falls back to the base
		/// implementation when the entity has no revision.
		/// </summary>
		public override long GetLastRevisionId(DirectoryProductReference entity, ImportContext context)
		{
			DirectoryProductReferenceRevision entityRevision = entity.GetLastRevision(context.NHibernateSession);
			if(entityRevision != null)
				return entityRevision.DirectoryProductReferenceRevisionPointId;
			return base.GetLastRevisionId(entity, context);
		}
		/// <summary>
		/// Runs only for Merge conflict resolution outside ApplyAsCopy. Each deleted revision found
		/// for the target project is recorded in ImportInformation as an identifier that carries
		/// the entity id and its revision point id.
		/// </summary>
		public override void Initialize(ImportContextBase context)
		{	
			if (context.Configuration.ImportMode != ImportMode.ApplyAsCopy && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Merge)
			{
				foreach (DirectoryProductReferenceRevision deletedEntity in DirectoryProductReferenceRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
				{
					EntityRevisionImportIdentifier deletedEntityIdentifier = new EntityRevisionImportIdentifier(typeof(DirectoryProductReference), deletedEntity.DirectoryProductReferenceId, string.Empty, string.Empty, string.Empty, deletedEntity.DirectoryProductReferenceRevisionPointId);
					context.ImportInformation.AddDeletedEntity(deletedEntityIdentifier);
				}
			}	
		}
		/// <summary>
		/// Yields the base names first, then ReferencedDirectoryProduct, the same key that
		/// GetReferences and UpdateRequiredReferences read.
		/// </summary>
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			foreach(string item in context.IElementImportInstance.GetReferenceNames(context))
				yield return item;
			yield return "ReferencedDirectoryProduct";
		}
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			foreach(string item in context.IElementImportInstance.GetAttributeNames(context))
				yield return item;
		}
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			foreach(string item in context.IElementImportInstance.GetSingleChildCollectionNames(context))
				yield return item;
		}
		/// <summary>
		/// Clears the base required references and then this type's own reference, undoing what
		/// UpdateRequiredReferences assigned.
		/// </summary>
		public override void ResetRequiredReferences(DirectoryProductReference entity, ImportContext context)
		{
			context.IElementImportInstance.ResetRequiredReferences(entity, context);
			entity.ReferencedDirectoryProduct = null;
		}
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}
	}
	
}
