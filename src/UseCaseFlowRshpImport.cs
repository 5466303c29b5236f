/*
 * Imports UseCaseFlowRshp entities from XMI by delegating nearly every step (references,
 * attributes, file streams, identifiers, parent and child handling, equality checks) to the
 * handler in the context's IDependsRelationshipImportInstance. Wrapping methods only pass that
 * handler's result on, copy its dictionaries or re-yield its name sequences. Work done here alone
 * is the revision lookup against the context's NHibernate session, the modification check against
 * a merge replication point, and, in Initialize, the registration of deleted revisions when the
 * import is not Normal and conflicts are ignored. EnsureAttributeExists is the one method that
 * calls the base class instead of the shared handler.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	using System;
	using System.Collections.Generic;
	using System.Xml;

	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

	public class UseCaseFlowRshpImport : EntityImportBase<UseCaseFlowRshp, ImportContext>
	{
		public override RequiredReferencesState UpdateRequiredReferences(
			UseCaseFlowRshp entity,
			object entityId,
			string oldId,
			EntityIdentifier parentEntity,
			string parentChildPropertyName,
			Dictionary<string, string> references,
			XmlReader xmlReader,
			ElementImportMode elementImportMode,
			ImportContext context)
		{
			// Only an explicit Unresolved from the shared handler is reported as Unresolved; every
			// other state it returns is collapsed to Resolved.
			if (context.IDependsRelationshipImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode,  context) == RequiredReferencesState.Unresolved)
			{
				return RequiredReferencesState.Unresolved;
			}

			return RequiredReferencesState.Resolved;
		}

		public override void UpdateAttributes(UseCaseFlowRshp entity, Dictionary<string, string> attributes, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.UpdateAttributes(entity, attributes, context);
		}

		public override void ReadFileStreamReference(UseCaseFlowRshp entity, XmlReader reader, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.ReadFileStreamReference(entity, reader, context);
		}

		public override void UpdateFileStream(UseCaseFlowRshp entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}

		public override void UpdateReferences(UseCaseFlowRshp entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
		}

		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			// The shared handler gets the first chance at each child element, and any state other
			// than NotFound from it ends processing here.
			var returnValue = context.IDependsRelationshipImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context,  parentImportMode);
			if (returnValue != ChildMergeState.NotFound)
			{
				return returnValue;
			}

			// Elements from any namespace other than the configured entities namespace are skipped
			// with Continue.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.Continue;
			}

			// A child element in the entities namespace must carry a type name; a missing one
			// aborts the import with ImportException.
			var elementTypeName = this.GetEntityTypeName(xmlReader);
			if (elementTypeName == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}


			// Even with a valid type name no child is merged here, so every element the shared
			// handler leaves as NotFound ends as Continue.
			return ChildMergeState.Continue;
		}

		public override void SetParent(UseCaseFlowRshp entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}

		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.SupportsUniqueIdentifiers(context);
		}

		public override void SetUuid(UseCaseFlowRshp entity, string uuid, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetUuid(entity, uuid, context);
		}

		public override string GetUuid(UseCaseFlowRshp entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetUuid(entity, context);
		}

		public override void SetOuid(UseCaseFlowRshp entity, string ouid, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetOuid(entity, ouid, context);
		}

		public override string GetOuid(UseCaseFlowRshp entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetOuid(entity, context);
		}

		public override void SetCuid(UseCaseFlowRshp entity, string cuid, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetCuid(entity, cuid, context);
		}

		public override string GetCuid(UseCaseFlowRshp entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetCuid(entity, context);
		}

		public override void SetIsStub(UseCaseFlowRshp entity, bool value, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetIsStub(entity, value, context);
		}

		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			// A name counts as a child element only when the shared handler recognises it.
			if (context.IDependsRelationshipImportInstance.IsXmiChildElement(localName, context))
			{
				return true;
			}

			return false;
		}

		public override bool CheckForModificationsOnTarget(UseCaseFlowRshp entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			// Looks up the entity's revision stored for the merge replication point's id.
			var retrievedRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			// The target counts as modified when that revision's EntityVersion is below the
			// entity's current Version: revision version 3 with entity version 5 gives true, equal
			// versions or a missing revision give false.
			if(retrievedRevision != null && retrievedRevision.EntityVersion < entity.Version)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Perform comparision on xml attributes and the entity
		/// </summary>
		/// <param name="entity">Object of this entity to compare</param>
		/// <param name="attributes">Xml attributes to be considered for comparision</param>
		/// <param name="context">Import context</param>
		/// <returns>True if condition is satisfied</returns>
		public override bool CheckEqualityOnAttributes(UseCaseFlowRshp entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// The result is exactly the shared handler's answer.
			if (!context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
			{
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// Perform comparision of reference.
		/// </summary>
		/// <param name="entity">Object of this entity to compare</param>
		/// <param name="references">references to compare the properties</param>
		/// <param name="context">Import context</param>
		/// <returns>Comparison state</returns>
		public override ComparisionState CheckEqualityOnReferences(UseCaseFlowRshp entity, Dictionary<string, string> references, ImportContext context)
		{
		   // Any state other than Equal from the shared handler is passed back unchanged, so the
		   // result always equals the handler's.
		   var comparisionState = context.IDependsRelationshipImportInstance.CheckEqualityOnReferences(entity, references, context);

		   if (comparisionState != ComparisionState.Equal)
		   {
		   		return comparisionState;
		   }

			return ComparisionState.Equal;
		}

		/// <summary>
		/// Perform preliminary Filestream check before performing complete filestream comparision.
		/// </summary>
		/// <param name="entity">Object of this entity to compare</param>
		/// <param name="reader">Xml reader</param>
		/// <param name="context">Import context</param>
		/// <returns>Comparison state</returns>
		public override ComparisionState PerformPreliminaryFileStreamCheck(UseCaseFlowRshp entity, XmlReader reader, ImportContext context)
		{
		   // Like the reference check, the preliminary check returns the shared handler's state as
		   // it stands.
		   var comparisionState = context.IDependsRelationshipImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);

		   if (comparisionState != ComparisionState.Equal)
		   {
		   		return comparisionState;
		   }

			return ComparisionState.Equal;
		}

		/// <summary>
		/// Perform comparision of filestream
		/// </summary>
		/// <param name="entity">Object of this entity to compare</param>
		/// <param name="fileStreamColumnName">Filestream column name</param>
		/// <param name="reader">XmlReader</param>
		/// <param name="context">Import context</param>
		/// <returns>True if condition is satisfied</returns>
		public override bool CheckEqualityOnFileStreams(UseCaseFlowRshp entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			if (!context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
			{
				return false;
			}
			
			return true;
		}

		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			// The handler's entries are copied into a new dictionary so the caller gets its own
			// instance; keys come from a dictionary, so Add never meets a duplicate.
			var returnDictionary = new Dictionary<string, string>();			
			var dictionaryOfBase = context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context);
			foreach (var keyValuePair in dictionaryOfBase)
			{
				returnDictionary.Add(keyValuePair.Key, keyValuePair.Value);
			}
			return returnDictionary;
		}

		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			// Same copy as GetAttributes, applied to the reference dictionary.
			var returnDictionary = new Dictionary<string, string>();
			var dictionaryOfBase = context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context);
			foreach (var keyValuePair in dictionaryOfBase)
			{
				returnDictionary.Add(keyValuePair.Key, keyValuePair.Value);
			}
			return returnDictionary;
		}

		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			// Reading and removing children are both left wholly to the shared handler, which
			// receives the same replication point.
			context.IDependsRelationshipImportInstance.ReadChildEntities(entityIdentifier, context);
		}

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			context.IDependsRelationshipImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}

		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			// value is set to null because an out parameter must be assigned; the shared handler's
			// call then overwrites it.
			value = null;

			if (context.IDependsRelationshipImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
			{
				return true;
			}
			
			return false;
		}

	   /// <summary>
	   /// Get the revision id of the entity
	   /// </summary>
	   /// <param name="entity">Instance of the entity on target</param>
	   /// <param name="context">Import context</param>
	   /// <returns>Revision point id</returns>
	   public override long GetLastRevisionId(UseCaseFlowRshp entity, ImportContext context)
	   {
			// Same lookup as the export side, but with no revision it falls back to the base class
			// result rather than returning a fixed value.
			var retrievedRevision = entity.GetLastRevision(context.NHibernateSession);
			if(retrievedRevision != null)
			{
				return retrievedRevision.UseCaseFlowRshpRevisionPointId;
			}

			return base.GetLastRevisionId(entity, context);
	   }

		public override void Initialize(ImportContextBase context)
		{
			// Deleted revisions are gathered only when the import is not Normal and conflict
			// resolution is Ignore; in any other combination Initialize does nothing.
			if (context.Configuration.ImportMode != ImportMode.Normal
				&& context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Ignore)
			{
				// The extension method is called statically with null as its first argument, and
				// it filters on the target project uuid from the context.
				var deletedRevisions = UseCaseFlowRshpRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
				foreach (var entityRevision in deletedRevisions)
				{
					// Each deleted revision is identified by entity type, entity id and revision
					// point id, with String.Empty for the three remaining identifier slots.
					var deletedEntity = new EntityRevisionImportIdentifier(typeof(UseCaseFlowRshp), entityRevision.UseCaseFlowRshpId, String.Empty, String.Empty, String.Empty, entityRevision.UseCaseFlowRshpRevisionPointId);
					context.ImportInformation.AddDeletedEntity(deletedEntity);
				}
			}
		}

		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			// Because of yield, the shared handler is asked for names only when the caller
			// enumerates, and again on each new enumeration.
			foreach(var item in context.IDependsRelationshipImportInstance.GetReferenceNames(context))
			{
				yield return item;
			}
		}

		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			// Attribute names are re-yielded lazily in the same way as reference names.
			foreach(var item in context.IDependsRelationshipImportInstance.GetAttributeNames(context))
			{
				yield return item;
			}
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			// Single-child collection names are likewise taken only from the shared handler, so
			// this entity adds none of its own.
			foreach(var item in context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context))
			{
				yield return item;
			}
		}

		public override void ResetRequiredReferences(UseCaseFlowRshp entity, ImportContext context)
		{
			// Resetting required references is left wholly to the shared handler, like
			// UpdateRequiredReferences above.
			context.IDependsRelationshipImportInstance.ResetRequiredReferences(entity, context);
		}


		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			// Do not chain this one, to trigger the default behaviour.
			base.EnsureAttributeExists(attributes, context);
		}
	}
}
