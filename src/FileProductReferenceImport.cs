/*
 * Imports FileProductReference entities from XML by handing most steps to the element import
 * instance held on the ImportContext, so shared import logic handles attributes, references, file
 * streams, identifiers, parents and children. A few steps add their own behavior. Child merging
 * filters elements by namespace and requires a type name. The target-modification check and the
 * last-revision lookup read revisions through the context's NHibernate session. Initialize records
 * revision-tracked deletions in the context's import information.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Xml;

	using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
	using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

	using log4net;

	/// <summary>
	/// Typed entry point for FileProductReference within the generic import base. Every override
	/// that delegates receives the same context, so any state the shared element import keeps
	/// across calls comes from the context passed in.
	/// </summary>
	public class FileProductReferenceImport : EntityImportBase<Ixtevo.Objectif.Components.EntityComponent.Entities.FileProductReference, ImportContext>
	{

		public override RequiredReferencesState UpdateRequiredReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.FileProductReference entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			// Only a Failed result from the delegate is passed on. Any other state it returns is
			// reported to the caller as AllReferencesResolved.
			if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Failed)
			{
				return RequiredReferencesState.Failed;
			}

			return RequiredReferencesState.AllReferencesResolved;
		}

		public override void UpdateAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.FileProductReference entity, Dictionary<string, string> attributes, ImportContext context)
		{
			context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
		}

		public override void ReadFileStreamReference(Ixtevo.Objectif.Components.EntityComponent.Entities.FileProductReference entity, System.Xml.XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
		}

		public override void UpdateFileStream(Ixtevo.Objectif.Components.EntityComponent.Entities.FileProductReference entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}

		public override void UpdateReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.FileProductReference entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
		}


		public override ChildMergeState MergeChildElement(System.Xml.XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			// The shared import gets the first say. Its two terminal states end processing here,
			// before any namespace or type checks run.
			ChildMergeState mergeState = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
			if (mergeState == ChildMergeState.RootImportNotMerged || mergeState == ChildMergeState.StopImportElement)
			{
				return mergeState;
			}

			// An element from any other namespace is not an entity child of this type, so it is
			// reported as merged and the import moves on.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.ChildImportMergedContinueImport;
			}

			// The type name is read from the current reader position, so the reader must still sit
			// on the child element start at this point.
			var elementName = GetEntityTypeName(xmlReader);

			// An entity-namespace child with no resolvable type name cannot be mapped, so the
			// import aborts with an exception instead of skipping it.
			if (elementName == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}

			// FileProductReference declares no child collections of its own, so every local name
			// reaches the default branch and the import continues.
			switch (xmlReader.LocalName)
			{
			default:
				{
					return ChildMergeState.ChildImportMergedContinueImport;
				}
			}
		}

		public override void SetParent(Ixtevo.Objectif.Components.EntityComponent.Entities.FileProductReference entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}

		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
		}

		public override void SetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.FileProductReference entity, string uuid, ImportContext context)
		{
			context.IElementImportInstance.SetUuid(entity, uuid, context);
		}

		public override string GetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.FileProductReference entity, ImportContext context)
		{
			return context.IElementImportInstance.GetUuid(entity, context);
		}

		public override void SetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.FileProductReference entity, string ouid, ImportContext context)
		{
			context.IElementImportInstance.SetOuid(entity, ouid, context);
		}

		public override string GetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.FileProductReference entity, ImportContext context)
		{
			return context.IElementImportInstance.GetOuid(entity, context);
		}

		public override void SetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.FileProductReference entity, string cuid, ImportContext context)
		{
			context.IElementImportInstance.SetCuid(entity, cuid, context);
		}

		public override string GetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.FileProductReference entity, ImportContext context)
		{
			return context.IElementImportInstance.GetCuid(entity, context);
		}

		public override void SetIsStub(Ixtevo.Objectif.Components.EntityComponent.Entities.FileProductReference entity, bool value, ImportContext context)
		{
			context.IElementImportInstance.SetIsStub(entity, value, context);
		}

		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			// Whether an element counts as a child element is decided entirely by the shared
			// instance.
			if (context.IElementImportInstance.IsXmiChildElement(localName, context))
			{
				return true;
			}

			return false;
		}

		public override bool CheckForModificationsOnTarget(Ixtevo.Objectif.Components.EntityComponent.Entities.FileProductReference entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			// Check for modifications on target
			var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

			// The entity counts as modified on the target when its current version has moved past
			// the version stored at that point. For example, revision EntityVersion 3 with entity
			// Version 5 returns true, while 5 and 5 returns false. With no revision, the result is
			// false.
			if (revision != null && revision.EntityVersion < entity.Version)
			{
				return true;
			}

			return false;
		}

		public override bool CheckEqualityOnAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.FileProductReference entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// Attribute equality rests wholly on the shared instance, because no type-specific
			// attributes are compared here.
			if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
			{
				return false;
			}

			return true;
		}

		public override ComparisionState CheckEqualityOnReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.FileProductReference entity, Dictionary<string, string> references, ImportContext context)
		{
			var comparisonState = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);

			// Any non-identical state, whatever its kind, is returned unchanged so the caller can
			// tell the differences apart.
			if (comparisonState != ComparisionState.Identical)
			{
				return comparisonState;
			}

			return ComparisionState.Identical;
		}

		public override ComparisionState PerformPreliminaryFileStreamCheck(Ixtevo.Objectif.Components.EntityComponent.Entities.FileProductReference entity, System.Xml.XmlReader reader, ImportContext context)
		{
			// Same pass-through pattern as the reference comparison, applied to the preliminary
			// file stream check.
			var comparisonState = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);

			if (comparisonState != ComparisionState.Identical)
			{
				return comparisonState;
			}

			return ComparisionState.Identical;
		}

		public override bool CheckEqualityOnFileStreams(Ixtevo.Objectif.Components.EntityComponent.Entities.FileProductReference entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
		{
			if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
			{
				return false;
			}

			return true;
		}

		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			var attributes = new Dictionary<string, string>();
			// Copies the delegate's pairs into a fresh dictionary. If the delegate yields the same
			// key twice, Add throws ArgumentException.
			foreach (var kvp in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
			{
				attributes.Add(kvp.Key, kvp.Value);
			}

			return attributes;
		}

		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			var references = new Dictionary<string, string>();
			// Builds a new dictionary the same way, so a duplicate reference name from the
			// delegate also throws.
			foreach (var kvp in context.IElementImportInstance.GetReferences(xmlReferences, context))
			{
				references.Add(kvp.Key, kvp.Value);
			}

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

		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			// The out parameter must be assigned on every path. The delegate call then overwrites
			// it, whatever its result.
			value = null;
			if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
			{
				return true;
			}

			return false;
		}

		public override long GetLastRevisionId(Ixtevo.Objectif.Components.EntityComponent.Entities.FileProductReference entity, ImportContext context)
		{
			// Reads the newest revision through the session. Its revision point id identifies
			// where the entity was last recorded.
			var revision = entity.GetLastRevision(context.NHibernateSession);

			if (revision != null)
			{
				return revision.FileProductReferenceRevisionPointId;
			}
			else
			{
				// With no stored revision, the base class supplies the id.
				return base.GetLastRevisionId(entity, context);
			}
		}

		/// <summary>
		/// Adds all deletion candidates to the ImportInformation of the context.
		/// </summary>
		/// <param name="context">ImportContext.</param>
		public override void Initialize(ImportContextBase context)
		{
			// No deletions in overwrite mode
			if (context.Configuration.ImportMode == ImportMode.Overwrite)
			{
				// Overwrite mode replaces target data wholesale, so no deletion candidates are
				// gathered.
				return;
			}

			// Not in conflict resolution mode
			if (context.Configuration.ConflictResolutionMode != ConflictResolutionMode.Normal)
			{
				// Candidates are collected only under Normal conflict resolution. Every other mode
				// leaves the import information untouched.
				return;
			}

			// Queries the deleted FileProductReference revisions belonging to the target project.
			var deletionCandidates = FileProductReferenceRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
			foreach (var deletionCandidate in deletionCandidates)
			{
				// Each identifier pairs the entity id with the revision point id of its deletion
				// revision, and the three string values are left empty.
				var entityRevisionIdentifier = new EntityRevisionImportIdentifier(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.FileProductReference), deletionCandidate.FileProductReferenceId, string.Empty, string.Empty, string.Empty, deletionCandidate.FileProductReferenceRevisionPointId);
				// Registering the candidate here is what makes the deletion known to the rest of
				// the import through the context.
				context.ImportInformation.AddDeletedEntity(entityRevisionIdentifier);
			}
		}

		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			// This is an iterator, so the delegate is not called until the caller starts
			// enumerating. The names are streamed one by one, without being copied.
			foreach (var item in context.IElementImportInstance.GetReferenceNames(context))
			{
				yield return item;
			}
		}

		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			foreach (var item in context.IElementImportInstance.GetAttributeNames(context))
			{
				yield return item;
			}
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			// Yields only the shared instance's names, consistent with this type adding no child
			// collections in MergeChildElement.
			foreach (var item in context.IElementImportInstance.GetSingleChildCollectionNames(context))
			{
				yield return item;
			}
		}

		public override void ResetRequiredReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.FileProductReference entity, ImportContext context)
		{
			// Clearing required references is left entirely to the shared instance.
			context.IElementImportInstance.ResetRequiredReferences(entity, context);
		}

		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			// No type-specific attributes are required here, so the base check alone applies.
			base.EnsureAttributeExists(attributes, context);
		}
	}
}
