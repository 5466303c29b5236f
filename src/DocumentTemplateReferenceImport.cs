/*
 * Reads DocumentTemplateReference entities from XMI and merges them into existing ones, mostly by
 * forwarding each import step to context.IDependsRelationshipImportInstance. The only attribute
 * handled here is BookmarkName. GetAttributes, UpdateAttributes, CheckEqualityOnAttributes and
 * TryGetValue all treat a missing BookmarkName as the empty string, so an entity with an empty
 * name compares equal to XML that omits the attribute. Revision data comes through
 * context.NHibernateSession. It is used to detect target changes made after a replication point
 * and, in Initialize, to register deleted entities with context.ImportInformation.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{	
	public  class DocumentTemplateReferenceImport : EntityImportBase<DocumentTemplateReference, ImportContext>
	{
		#region EntityImportBase implementation
		public override RequiredReferencesState UpdateRequiredReferences(DocumentTemplateReference entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			// Only an Unsolvable result from the delegate is passed on; every other state it
			// returns is reported as Ok.
			RequiredReferencesState state = context.IDependsRelationshipImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context);
			if (state == RequiredReferencesState.Unsolvable)
				return RequiredReferencesState.Unsolvable;

			return RequiredReferencesState.Ok;

		}

		public override void UpdateAttributes(DocumentTemplateReference entity, Dictionary<string, string> attributes, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.UpdateAttributes(entity, attributes, context);
			// The ignore list is read after the delegate has updated its own attributes.
			// BookmarkName is left untouched whenever ExecuteAttributeMerge returns false for that
			// list.
			IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
			
			if (ExecuteAttributeMerge("BookmarkName", attributesToIgnoreByUpdate))
			{
				if(attributes.ContainsKey("BookmarkName"))
				{
					entity.BookmarkName = attributes["BookmarkName"];
				}
				else
				{
					// A missing key clears the name to the empty string instead of keeping the old
					// value, matching the default that GetAttributes fills in.
					entity.BookmarkName = string.Empty;
				}
			}
		}

		public override void ReadFileStreamReference(DocumentTemplateReference entity, XmlReader reader, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.ReadFileStreamReference(entity, reader, context);
		}

		public override void UpdateFileStream(DocumentTemplateReference entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}
		
		public override void UpdateReferences(DocumentTemplateReference entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
		}

		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			ChildMergeState state = context.IDependsRelationshipImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
			// A child that the delegate merged, or one it reports as MissingUuid, ends processing
			// here with that state.
			if (state == ChildMergeState.Merged || state == ChildMergeState.MissingUuid)
				return state;
			

			// Elements outside the configured entities namespace are accepted with no further
			// checks.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.Ok;
			}

			string childTypeName = GetEntityTypeName(xmlReader);
			// Inside the entities namespace, a child must name its type or the import fails with
			// ImportException. A named child is still returned as Ok without being merged by this
			// class.
			if (childTypeName == null)
				throw new ImportException("Child entity must provide a type name.");
			
			return ChildMergeState.Ok;
		}
		
		public override void SetParent(DocumentTemplateReference entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}

		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.SupportsUniqueIdentifiers(context);
		}

		public override void SetUuid(DocumentTemplateReference entity, string uuid, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetUuid(entity, uuid, context);
		}

		public override string GetUuid(DocumentTemplateReference entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetUuid(entity, context);
		}

		public override void SetOuid(DocumentTemplateReference entity, string ouid, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetOuid(entity, ouid, context);
		}

		public override string GetOuid(DocumentTemplateReference entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetOuid(entity, context);
		}

		public override void SetCuid(DocumentTemplateReference entity, string cuid, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetCuid(entity, cuid, context);
		}

		public override string GetCuid(DocumentTemplateReference entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetCuid(entity, context);
		}
		
		public override void SetIsStub(DocumentTemplateReference entity, bool value, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetIsStub(entity, value, context);
		}

		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			// Only the child elements the delegate recognises are accepted; this class adds none
			// of its own.
			if (context.IDependsRelationshipImportInstance.IsXmiChildElement(localName, context))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Tells whether the target entity changed after the merge replication point by comparing
		/// the revision stored at mergeReplicationPoint.Id with the entity's current Version. For
		/// example, EntityVersion 3 against Version 5 gives true, equal versions give false, and no
		/// revision for that point also gives false.
		/// </summary>
		public override bool CheckForModificationsOnTarget(DocumentTemplateReference entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			DocumentTemplateReferenceRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			if (revision != null)
			{
				if (revision.EntityVersion < entity.Version)
				{
					return (true);
				}
			}

			return false;
		}

		public override bool CheckEqualityOnAttributes(DocumentTemplateReference entity, Dictionary<string, string> attributes, ImportContext context)
		{
			IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
			
			// BookmarkName is compared before the delegate's attributes are checked. A missing key
			// counts as equal only when the entity's name is the empty string, and the name is
			// skipped entirely when ExecuteAttributeMerge returns false.
			if(ExecuteAttributeMerge("BookmarkName", attributesToIgnoreByUpdate))
			{
				if(attributes.ContainsKey("BookmarkName"))
				{
					if(entity.BookmarkName != attributes["BookmarkName"])
					{
						return false;
					}
				}
				else
				{
					if(entity.BookmarkName!= string.Empty)
					{
						return false;
					}
				}
			}
			
			if (!context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
			{
				return false;
			}
			return true;
		}

		public override ComparisionState CheckEqualityOnReferences(DocumentTemplateReference entity, Dictionary<string, string> references, ImportContext context)
		{
			ComparisionState state = context.IDependsRelationshipImportInstance.CheckEqualityOnReferences(entity, references, context);
			// A non-Equal state is returned as it is, and Equal is returned otherwise, so the
			// result is always the delegate's state.
			if (state != ComparisionState.Equal)
				return state;

			return ComparisionState.Equal;
		}

		public override ComparisionState PerformPreliminaryFileStreamCheck(DocumentTemplateReference entity, XmlReader reader, ImportContext context)
		{
			ComparisionState state = context.IDependsRelationshipImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			// As with references, the delegate's state is the result; this class adds no
			// file-stream checks of its own.
			if (state != ComparisionState.Equal)
				return state;

			return ComparisionState.Equal;
		}

		public override bool CheckEqualityOnFileStreams(DocumentTemplateReference entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			if(!context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
			{
				return false;
			}
			return true;
		}

		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			Dictionary<string, string> attributes = new Dictionary<string, string>();
			// Delegate attributes are copied first. Dictionary.Add throws ArgumentException on a
			// duplicate key, so the delegate must not return a BookmarkName entry itself.
			foreach (KeyValuePair<string, string> kvPair in context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context))
			{
				attributes.Add(kvPair.Key, kvPair.Value);
			}
			
			// An absent BookmarkName is stored as the empty string, so later steps always find the
			// key.
			if (xmlAttributes.ContainsKey("BookmarkName"))
				attributes.Add("BookmarkName", xmlAttributes["BookmarkName"]);
			else
				attributes.Add("BookmarkName", string.Empty);

			return attributes;
		}

		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			Dictionary<string, string> references = new Dictionary<string, string>();
			foreach (KeyValuePair<string, string> kvPair in context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context))
			{
				references.Add(kvPair.Key, kvPair.Value);
			}
			
			return references;
		}

		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.ReadChildEntities(entityIdentifier, context);
		}

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			context.IDependsRelationshipImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}
		
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;
			// BookmarkName is checked before the delegate and is returned as the raw string with
			// no conversion. Other names fall through to the delegate, which sets value itself.
			if(attributeName == "BookmarkName")
			{
				value = attributeValue;
				return true;
				
			}	
			if (context.IDependsRelationshipImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
			{
				return true;
			}
			return false;
		}

		public override long GetLastRevisionId(DocumentTemplateReference entity, ImportContext context)
		{
			DocumentTemplateReferenceRevision revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null)
			{
				return (revision.DocumentTemplateReferenceRevisionPointId);
			}

			// Unlike the exporter, which answers -1, a missing revision here falls back to the
			// base class result.
			return base.GetLastRevisionId(entity, context);
		}

		public override void Initialize(ImportContextBase context)
		{
			// Deleted entities are registered only outside Test mode, and only when
			// ConflictResolutionMode is Separate.
			if (context.Configuration.ImportMode != ImportMode.Test)
			{
				if (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Separate)
				{
					foreach (DocumentTemplateReferenceRevision revision in DocumentTemplateReferenceRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
					{
						// Each deleted revision found for context.TargetProjectUuid is identified
						// by its entity id and its revision point id, with empty strings for the
						// three identifier values.
						EntityRevisionImportIdentifier entityIdentifier = new EntityRevisionImportIdentifier(typeof(DocumentTemplateReference), revision.DocumentTemplateReferenceId, string.Empty, string.Empty, string.Empty, revision.DocumentTemplateReferenceRevisionPointId);
						context.ImportInformation.AddDeletedEntity(entityIdentifier);
					}
				}
			}
		}

		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			// The delegate's reference names are passed through lazily; this class declares no
			// references of its own.
			foreach(string item in context.IDependsRelationshipImportInstance.GetReferenceNames(context))
			{
				yield return item;
			}
		}

		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			// BookmarkName is yielded first. Because this is an iterator, the delegate is asked
			// for its names only when enumeration goes past that first item.
			yield return "BookmarkName";
			
			foreach(string item in context.IDependsRelationshipImportInstance.GetAttributeNames(context))
			{
				yield return item;
			}
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{	
			foreach(string item in context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context))
			{
				yield return item;
			}
		}

		public override void ResetRequiredReferences(DocumentTemplateReference entity, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.ResetRequiredReferences(entity, context);
		}

		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			// Adds nothing to the base check; GetAttributes is where BookmarkName gets its
			// default.
			base.EnsureAttributeExists(attributes, context);
		}

		#endregion
	}
}
