/*
 * Imports DocumentComposition entities from XMI by handing almost every step to the
 * IDependsRelationship importer held on the ImportContext. That importer handles attributes,
 * references, identifiers, file streams and children, so a composition is handled like that
 * relationship. Only revision work is done here: detecting changes on the target since a
 * replication point, finding the last revision point id, and, at initialization, registering
 * deleted compositions for interactive conflict resolution. Every delegating member reads
 * context.IDependsRelationshipImportInstance, so it must be set on the context before any member
 * is called.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// The generic arguments tie each override to DocumentComposition and to ImportContext, which
	/// carries both the delegate importer and the NHibernate session used for revision lookups.
	/// </summary>
	public class DocumentCompositionImport : Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityImportBase<Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentComposition, ImportContext>
	{
		public override RequiredReferencesState UpdateRequiredReferences(DocumentComposition entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			// Only MissingReferences from the delegate is passed through; any other state it
			// returns is reported as AllReferencesSet, as this method sets no required references
			// itself.
			if (context.IDependsRelationshipImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.MissingReferences)
				return RequiredReferencesState.MissingReferences;
			return RequiredReferencesState.AllReferencesSet;
		}
		public override void UpdateAttributes(DocumentComposition entity, Dictionary<string, string> attributes, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.UpdateAttributes(entity, attributes, context);
		}
		public override void ReadFileStreamReference(DocumentComposition entity, XmlReader reader, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.ReadFileStreamReference(entity, reader, context);
		}
		public override void UpdateFileStream(DocumentComposition entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}
		public override void UpdateReferences(DocumentComposition entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
		}
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			// The delegate gets the first chance to merge the child element.
			ChildMergeState childMergeState = context.IDependsRelationshipImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
			// MergeCompleted and MergeFailed are final; any other result falls through to the
			// checks below.
			if (childMergeState == ChildMergeState.MergeCompleted || childMergeState == ChildMergeState.MergeFailed)
				return childMergeState;
			// Elements outside the configured entities namespace are left to the caller as
			// NotMergedFurther.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
				return ChildMergeState.NotMergedFurther;
			// An element in the entities namespace that the delegate did not merge must carry a
			// type name, or the import stops with ImportException. With a type name it still
			// returns NotMergedFurther, so no child is merged here.
			if (GetEntityTypeName(xmlReader) == null)
				throw new ImportException("Child entity must provide a type name.");
			return ChildMergeState.NotMergedFurther;
		}
		public override void SetParent(DocumentComposition entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.SupportsUniqueIdentifiers(context);
		}
		public override void SetUuid(DocumentComposition entity, string uuid, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetUuid(entity, uuid, context);
		}
		public override string GetUuid(DocumentComposition entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetUuid(entity, context);
		}
		public override void SetOuid(DocumentComposition entity, string ouid, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetOuid(entity, ouid, context);
		}
		public override string GetOuid(DocumentComposition entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetOuid(entity, context);
		}
		public override void SetCuid(DocumentComposition entity, string cuid, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetCuid(entity, cuid, context);
		}
		public override string GetCuid(DocumentComposition entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetCuid(entity, context);
		}
		public override void SetIsStub(DocumentComposition entity, bool value, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetIsStub(entity, value, context);
		}
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			// Returns the delegate's answer: true only when it recognises localName as a child
			// element.
			if (context.IDependsRelationshipImportInstance.IsXmiChildElement(localName, context))
				return true;
			return false;
		}
		public override bool CheckForModificationsOnTarget(DocumentComposition entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			// Finds the revision this composition had at the merge replication point, read through
			// the context's NHibernate session.
			DocumentCompositionRevision revisionByRevisionPointId = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			// True means the target changed after that point. For example, a revision with
			// EntityVersion 3 while entity.Version is 5 gives true. No revision at that point, or
			// equal versions, gives false.
			if (revisionByRevisionPointId != null && revisionByRevisionPointId.EntityVersion < entity.Version)
				return true;
			return false;
		}
		public override bool CheckEqualityOnAttributes(DocumentComposition entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// The result always equals the delegate's result; no attribute is compared here.
			if (!context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
				return false;
			return true;
		}
		public override ComparisionState CheckEqualityOnReferences(DocumentComposition entity, Dictionary<string, string> references, ImportContext context)
		{
			// A non-Equal state from the delegate is returned unchanged, so the result always
			// matches the delegate's.
			ComparisionState comparisionState = context.IDependsRelationshipImportInstance.CheckEqualityOnReferences(entity, references, context);
			if (comparisionState != ComparisionState.Equal)
				return comparisionState;
			return ComparisionState.Equal;
		}
		public override ComparisionState PerformPreliminaryFileStreamCheck(DocumentComposition entity, XmlReader reader, ImportContext context)
		{
			// As with references, the preliminary file-stream check gives exactly the delegate's
			// state.
			ComparisionState comparisionState = context.IDependsRelationshipImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			if (comparisionState != ComparisionState.Equal)
				return comparisionState;
			return ComparisionState.Equal;
		}
		public override bool CheckEqualityOnFileStreams(DocumentComposition entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			if (!context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
				return false;
			return true;
		}
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			// Copies the delegate's attributes into a new dictionary, so the caller gets its own
			// instance. Add throws on a repeated key, so the delegate must yield each key once.
			Dictionary<string, string> attributes = new Dictionary<string, string>();
			foreach (var keyValuePair  in context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context))
			{
				attributes.Add(keyValuePair.Key, keyValuePair.Value);
			}
			return attributes;
		}
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			// Same copy as GetAttributes, applied to references; a repeated key from the delegate
			// would throw.
			Dictionary<string, string> references = new Dictionary<string, string>();
			foreach (var keyValuePair  in context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context))
			{
				references.Add(keyValuePair.Key, keyValuePair.Value);
			}
			return references;
		}
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.ReadChildEntities(entityIdentifier, context);
		}
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			// Removing children for the replication point is left entirely to the delegate.
			context.IDependsRelationshipImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;
			// Both the return value and value come from the delegate; the earlier null is replaced
			// by the out argument.
			if (context.IDependsRelationshipImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
				return true;
			return false;
		}
		public override long GetLastRevisionId(DocumentComposition entity, ImportContext context)
		{
			// Returns the revision point id of the newest revision. A composition with no revision
			// yet falls back to the base class's id.
			DocumentCompositionRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastRevision != null)
				return lastRevision.DocumentCompositionRevisionPointId;
			return base.GetLastRevisionId(entity, context);
		}
		public override void Initialize(ImportContextBase context)
		{
			// Deleted compositions are gathered only when the import mode is not MergeFile and
			// conflicts are resolved interactively. In any other configuration Initialize does
			// nothing.
			if (context.Configuration.ImportMode != ImportMode.MergeFile && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Interactive)
			{
				// The cast null selects the DocumentComposition overload, so no entity instance is
				// passed. The query is scoped by the target project's uuid.
				var deletedEntities = DocumentCompositionRevisionExtension.GetDeletedEntities((DocumentComposition)null, context.NHibernateSession, context.TargetProjectUuid);
				foreach (DocumentCompositionRevision entityRevision in deletedEntities)
				{
					// Each deleted revision is identified by its composition id and revision point
					// id, with the three identifier strings left empty. ImportInformation then
					// holds it as a deleted entity.
					var identifier = new EntityRevisionImportIdentifier(typeof(DocumentComposition), entityRevision.DocumentCompositionId, string.Empty, string.Empty, string.Empty, entityRevision.DocumentCompositionRevisionPointId);
					context.ImportInformation.AddDeletedEntity(identifier);
				}
			}
		}
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			// An iterator block, so the delegate is called only when the caller starts
			// enumerating, not when this method is called.
			foreach (var item in context.IDependsRelationshipImportInstance.GetReferenceNames(context))
			{
				yield return item;
			}
		}
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			// Attribute names are yielded lazily from the delegate in the delegate's order.
			foreach (var item in context.IDependsRelationshipImportInstance.GetAttributeNames(context))
			{
				yield return item;
			}
		}
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			// Single-child collection names come only from the delegate, also evaluated lazily.
			foreach (var item in context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context))
			{
				yield return item;
			}
		}
		public override void ResetRequiredReferences(DocumentComposition entity, ImportContext context)
		{
			// Clearing required references is left to the delegate, matching
			// UpdateRequiredReferences above.
			context.IDependsRelationshipImportInstance.ResetRequiredReferences(entity, context);
		}
#region BackwardsCompatiblilty

		/// <summary>
		/// Defers to the base class without adding any attributes of its own.
		/// </summary>
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}


#endregion
	}
}
