/*
 * Imports a ProjectReference from XMI by handing almost every step to the importer that the
 * context exposes as IDependsRelationshipImportInstance, passing the same entity, reader and
 * context through. Only revision handling, the extra checks on unknown child elements in
 * MergeChildElement, and the start-up scan in Initialize are done here; they read
 * ProjectReferenceRevision rows through the context's NHibernate session. Several overrides add
 * nothing to the delegate's answer: they narrow or copy its result, or stream its names lazily.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

using log4net;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// This class imports the entity "ProjectReference"
	/// </summary>
	public class ProjectReferenceImport : EntityImportBase<ProjectReference, ImportContext>
	{
		#region Update References
		/// <summary>
		/// Any state other than RequiredReferencesUpdated from the delegate, whatever it is, is
		/// reported as RequiredReferencesNotUpdated, so callers only ever see these two values.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(ProjectReference entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			if (context.IDependsRelationshipImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) != RequiredReferencesState.RequiredReferencesUpdated)
			{
				return RequiredReferencesState.RequiredReferencesNotUpdated;
			}
			return RequiredReferencesState.RequiredReferencesUpdated;
		}
		#endregion

		#region UpdateAttributes
		public override void UpdateAttributes(ProjectReference entity, Dictionary<string, string> attributes, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.UpdateAttributes(entity, attributes, context);
		}
		#endregion

		#region UpdateFileStreams
		public override void ReadFileStreamReference(ProjectReference entity, XmlReader reader, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.ReadFileStreamReference(entity, reader, context);
		}

		public override void UpdateFileStream(ProjectReference entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}
		#endregion

		#region UpdateReferences
		public override void UpdateReferences(ProjectReference entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
		}
		#endregion

		#region MergeChildElements
		/// <summary>
		/// Gives the delegate the first chance to take the child element; a stored or newly stored
		/// entity ends the merge at once.
		/// </summary>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			ChildMergeState childMergeState = context.IDependsRelationshipImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
			if (childMergeState == ChildMergeState.NewEntityStored ||
				childMergeState == ChildMergeState.EntityStored)
			{
				return childMergeState;
			}

			// Elements from any other XML namespace are not treated as entity children and are
			// skipped as not found.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.ChildElementNotFound;
			}

			// An element in the entities namespace without a type name is a malformed import and
			// stops it; one with a type name still returns ChildElementNotFound, because only the
			// delegate recognises children for this entity.
			string entityTypeName = GetEntityTypeName(xmlReader);
			if (entityTypeName == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}
			return ChildMergeState.ChildElementNotFound;
		}
		#endregion
		#region SetParent
		public override void SetParent(ProjectReference entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}
		#endregion

		#region GetSetUuid
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.SupportsUniqueIdentifiers(context);
		}

		public override void SetUuid(ProjectReference entity, string uuid, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetUuid(entity, uuid, context);
		}
			
		public override string GetUuid(ProjectReference entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetUuid(entity, context);
		}
		#endregion

		#region GetSetUniqueElementIdentifier
		public override void SetOuid(ProjectReference entity, string ouid, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetOuid(entity, ouid, context);
		}

		public override string GetOuid(ProjectReference entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetOuid(entity, context);
		}

		public override void SetCuid(ProjectReference entity, string cuid, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetCuid(entity, cuid, context);
		}

		public override string GetCuid(ProjectReference entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetCuid(entity, context);
		}

		public override void SetIsStub(ProjectReference entity, bool value, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetIsStub(entity, value, context);
		}
		#endregion

		#region IsXmiChildElement
		/// <summary>
		/// Returns true only when the delegate accepts the local name; no element names of its own
		/// are added.
		/// </summary>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			if (context.IDependsRelationshipImportInstance.IsXmiChildElement(localName, context))
			{
				return true;
			}
			return false;
		}
		#endregion

		#region UnresolvedConflicts Detection and resolution
		/// <summary>
		/// Looks up the revision stored for the merge replication point and reports a change on the
		/// target when that revision's EntityVersion is below the entity's current Version; for
		/// example, revision version 3 against entity version 5 gives true, while equal versions or
		/// no revision at that point give false.
		/// </summary>
		public override bool CheckForModificationsOnTarget(ProjectReference entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			ProjectReferenceRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			if (revision != null && revision.EntityVersion < entity.Version)
			{
				return true;
			}
			return false;
		}
		#endregion

		#region CheckEquality
		public override bool CheckEqualityOnAttributes(ProjectReference entity, Dictionary<string, string> attributes, ImportContext context)
		{
			if (!context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Both branches return the delegate's state, so the result is always exactly what the
		/// delegate reported.
		/// </summary>
		public override ComparisionState CheckEqualityOnReferences(ProjectReference entity, Dictionary<string, string> references, ImportContext context)
		{
			ComparisionState referenceResult = context.IDependsRelationshipImportInstance.CheckEqualityOnReferences(entity, references, context);
			if (referenceResult != ComparisionState.EntitiesAreEqual)
			{
				return referenceResult;
			}
			return ComparisionState.EntitiesAreEqual;
		}

		/// <summary>
		/// As with the reference check, the delegate's state is returned unchanged in every case.
		/// </summary>
		public override ComparisionState PerformPreliminaryFileStreamCheck(ProjectReference entity, XmlReader reader, ImportContext context)
		{
			ComparisionState checkEqualityOnFileStreamsState = context.IDependsRelationshipImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			if (checkEqualityOnFileStreamsState != ComparisionState.EntitiesAreEqual)
			{
				return checkEqualityOnFileStreamsState;
			}
			return ComparisionState.EntitiesAreEqual;
		}

		public override bool CheckEqualityOnFileStreams(ProjectReference entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			if (!context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
			{
				return false;
			}
			return true;
		}
		#endregion

		#region Get Attributes / References
		/// <summary>
		/// The entries are copied into a new Dictionary, so adding to the result does not change
		/// the instance the delegate returned; the delegate returns a Dictionary, so its keys are
		/// distinct and Add cannot fail on a duplicate.
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			Dictionary<string, string> mergedAttributes = new Dictionary<string, string>();
			foreach (KeyValuePair<string, string> attributeEntry in context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context))
			{
				mergedAttributes.Add(attributeEntry.Key, attributeEntry.Value);
			}
			return mergedAttributes;
		}

		/// <summary>
		/// Same copy as GetAttributes, applied to the reference names and values.
		/// </summary>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			Dictionary<string, string> mergedReferences = new Dictionary<string, string>();
			foreach (KeyValuePair<string, string> referenceEntry in context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context))
			{
				mergedReferences.Add(referenceEntry.Key, referenceEntry.Value);
			}
			return mergedReferences;
		}
		#endregion

		#region ReadChildEntities
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.ReadChildEntities(entityIdentifier, context);
		}

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			context.IDependsRelationshipImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}
		#endregion

		#region TryGetValue
		/// <summary>
		/// The out value is whatever the delegate sets; the method is true only when the delegate
		/// is.
		/// </summary>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;
			if (context.IDependsRelationshipImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
			{
				return true;
			}
			return false;
		}
		#endregion

		#region GetLastRevisionId
		/// <summary>
		/// Uses the revision point id of the latest ProjectReferenceRevision; without any revision
		/// the entity is treated as not revisioned and the base class decides the id.
		/// </summary>
		public override long GetLastRevisionId(ProjectReference entity, ImportContext context)
		{
			ProjectReferenceRevision revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null)
			{
				return revision.ProjectReferenceRevisionPointId;
			}
			else
			{
				// entity is no revisioned entity
				return base.GetLastRevisionId(entity, context);
			}
		}
		#endregion

		#region Initialize
		/// <summary>
		/// Runs only for imports that are not Direct and that resolve conflicts with
		/// OverrideKeepReferences; in every other combination nothing is recorded.
		/// </summary>
		public override void Initialize(ImportContextBase context)
		{
			if (context.Configuration.ImportMode != ImportMode.Direct && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.OverrideKeepReferences)
			{
				// mark all entities as deleted that do not exist on the target.
				foreach (ProjectReferenceRevision revision in ProjectReferenceRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
				{
					// Each revision returned by GetDeletedEntities for the target project is
					// registered by its entity id and revision point id, with the three string
					// arguments left empty.
					EntityRevisionImportIdentifier deletedEntityIdentifier = 
						new EntityRevisionImportIdentifier(typeof(ProjectReference),
																revision.ProjectReferenceId,
																string.Empty, string.Empty, string.Empty,
																revision.ProjectReferenceRevisionPointId);
					context.ImportInformation.AddDeletedEntity(deletedEntityIdentifier);
				}
			}
		}
		#endregion

		#region GetReferenceNames for RCM
		/// <summary>
		/// Written as an iterator, so the delegate's GetReferenceNames is not called until the
		/// caller starts enumerating, and every name it yields is passed through in order.
		/// </summary>
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			IEnumerable<string> parentReferenceNames = context.IDependsRelationshipImportInstance.GetReferenceNames(context);
			foreach (var parentReferenceName in parentReferenceNames)
			{
				yield return parentReferenceName;
			}
		}
		#endregion

		#region GetAttributeNames for RCM
		/// <summary>
		/// Lazy in the same way: the delegate is only asked for attribute names once enumeration
		/// begins.
		/// </summary>
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			IEnumerable<string> parentAttributeNames = context.IDependsRelationshipImportInstance.GetAttributeNames(context);
			foreach (var parentAttributeName in parentAttributeNames)
			{
				yield return parentAttributeName;
			}
		}
		#endregion

		#region GetSingleChildCollectionNames for RCM
		/// <summary>
		/// Lazy pass-through of the delegate's single-child collection names, in the delegate's
		/// order.
		/// </summary>
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			IEnumerable<string> parentSingleChildCollectionNamesNames = 
				context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context);
			foreach (var parentSingleChildCollectionNamesName in parentSingleChildCollectionNamesNames)
			{
				yield return parentSingleChildCollectionNamesName;
			}
		}
		#endregion

		#region ResetRequiredReferences
		public override void ResetRequiredReferences(ProjectReference entity, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.ResetRequiredReferences(entity, context);
		}
		#endregion

		#region EnsureAttributeExists
		/// <summary>
		/// Unlike the other overrides, this one uses only the base implementation and does not
		/// consult the delegate.
		/// </summary>
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}
		#endregion
	}
}
