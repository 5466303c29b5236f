/*
 * Imports project group profile relationship entities. Nearly every step is delegated to the
 * context's IDependsRelationshipImportInstance with the same arguments: references, attributes,
 * file streams, identifiers, parenting, equality checks and child handling. Some answers from the
 * delegate are narrowed or copied. Required-reference updates collapse to completed or not
 * completed. Attribute and reference maps are copied into new dictionaries. Child merging also
 * checks the XML namespace and type name. The class does its own work in three places. It detects
 * target-side modifications from revision versions, reads the last revision id, and registers
 * deleted entities from revision history when the importer is initialized.
 */
#region

using System;
using System.Collections.Generic;
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

#endregion

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class ProjectGroupProfileRshpImport : EntityImportBase<ProjectGroupProfileRshp, ImportContext>
	{
		#region Public Methods

		/// <summary>
		/// Only UpdatingNotCompleted from the delegate is passed on as such. Every other state the
		/// delegate returns is reported as UpdatingCompleted.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(ProjectGroupProfileRshp entity, object entityId, string oldId,
																		 EntityIdentifier parentEntity, string parentChildPropertyName,
																		 Dictionary<string, string> references, XmlReader xmlReader,
																		 ElementImportMode elementImportMode, ImportContext context)
		{
			if (context.IDependsRelationshipImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity,
																					parentChildPropertyName, references, xmlReader,
																					elementImportMode, context) == RequiredReferencesState.UpdatingNotCompleted)
			{
				return RequiredReferencesState.UpdatingNotCompleted;
			}

			return RequiredReferencesState.UpdatingCompleted;
		}

		/// <summary>
		/// This method and most of those that follow forward unchanged to the shared
		/// dependency-relationship importer held by the context.
		/// </summary>
		public override void UpdateAttributes(ProjectGroupProfileRshp entity, Dictionary<string, string> attributes, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.UpdateAttributes(entity, attributes, context);
		}

		public override void ReadFileStreamReference(ProjectGroupProfileRshp entity, XmlReader reader, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.ReadFileStreamReference(entity, reader, context);
		}

		public override void UpdateFileStream(ProjectGroupProfileRshp entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}

		public override void UpdateReferences(ProjectGroupProfileRshp entity, string oldId, Dictionary<string, string> references,
											  bool removeReferences, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
		}

		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid,
														  string ouid, string cuid, ImportContext context,
														  ElementImportMode parentImportMode)
		{
			// The delegate tries the merge first. Its result is returned directly only when the
			// child was merged or a replication operation was found.
			var importChildMergeState =
				context.IDependsRelationshipImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context,
																			 parentImportMode);
			if (importChildMergeState == ChildMergeState.ChildMergedContinueWithParent
				|| importChildMergeState == ChildMergeState.ReplicationOperationFound)
			{
				return importChildMergeState;
			}

			// A child element outside the configured entities namespace is not merged here.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.MergeNotPerformed;
			}

			// An entities-namespace child without a type name is an error and aborts with
			// ImportException. One that has a type name still reports MergeNotPerformed, so in
			// every case this class merges no child on its own.
			var typeName = GetEntityTypeName(xmlReader);
			if (typeName == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}

			return ChildMergeState.MergeNotPerformed;
		}

		public override void SetParent(ProjectGroupProfileRshp entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}

		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.SupportsUniqueIdentifiers(context);
		}

		public override void SetUuid(ProjectGroupProfileRshp entity, string uuid, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetUuid(entity, uuid, context);
		}

		public override string GetUuid(ProjectGroupProfileRshp entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetUuid(entity, context);
		}

		public override void SetOuid(ProjectGroupProfileRshp entity, string ouid, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetOuid(entity, ouid, context);
		}

		public override string GetOuid(ProjectGroupProfileRshp entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetOuid(entity, context);
		}

		public override void SetCuid(ProjectGroupProfileRshp entity, string cuid, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetCuid(entity, cuid, context);
		}

		public override string GetCuid(ProjectGroupProfileRshp entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetCuid(entity, context);
		}

		public override void SetIsStub(ProjectGroupProfileRshp entity, bool value, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetIsStub(entity, value, context);
		}

		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			// The result is true only when the delegate returns true.
			if (context.IDependsRelationshipImportInstance.IsXmiChildElement(localName, context) == true)
			{
				return true;
			}

			return false;
		}

		public override bool CheckForModificationsOnTarget(ProjectGroupProfileRshp entity, ImportContext context,
														   ReplicationPointInformation mergeReplicationPoint)

		{
			// The revision recorded at the merge replication point is looked up by that point's
			// id. The target counts as modified when its current Version is above the version
			// stored then. For example, a revision at the merge point with EntityVersion 3 and an
			// entity at Version 5 gives true. Equal versions, or no revision at that point, give
			// false.
			var revisionAtMergePoint = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			if (revisionAtMergePoint != null)
			{
				if (revisionAtMergePoint.EntityVersion < entity.Version)
				{
					return true;
				}
			}

			return false;
		}

		public override bool CheckEqualityOnAttributes(ProjectGroupProfileRshp entity, Dictionary<string, string> attributes,
													   ImportContext context)

		{
			// The delegate's answer is returned as is: false when it reports a difference, true
			// otherwise.
			if (context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes(entity, attributes, context) == false)

			{
				return false;
			}

			return true;
		}

		public override ComparisionState CheckEqualityOnReferences(ProjectGroupProfileRshp entity, Dictionary<string, string> references,
																   ImportContext context)
		{
			// Any state other than CompareEqual from the delegate is returned unchanged. Otherwise
			// the entity compares equal.
			var importChildMergeState = context.IDependsRelationshipImportInstance.CheckEqualityOnReferences(entity, references, context);
			if (importChildMergeState != ComparisionState.CompareEqual)
			{
				return importChildMergeState;
			}

			return ComparisionState.CompareEqual;
		}

		public override ComparisionState PerformPreliminaryFileStreamCheck(ProjectGroupProfileRshp entity, XmlReader reader, ImportContext context)
		{
			// The preliminary file stream check follows the same rule: a non-equal state from the
			// delegate is passed straight back.
			var importChildMergeState = context.IDependsRelationshipImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			if (importChildMergeState != ComparisionState.CompareEqual)
			{
				return importChildMergeState;
			}

			return ComparisionState.CompareEqual;
		}

		public override bool CheckEqualityOnFileStreams(ProjectGroupProfileRshp entity, string fileStreamColumnName, XmlReader reader,
														ImportContext context)

		{
			if (context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context) == false)
			{
				return false;
			}

			return true;
		}

		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			// The delegate's pairs are copied into a new dictionary, so the caller gets a separate
			// instance. Dictionary.Add throws ArgumentException if the delegate's sequence repeats
			// a key.
			var result = new Dictionary<string, string>();
			var dictionaryReturn = context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context);
			foreach (var tuple in dictionaryReturn)
			{
				result.Add(tuple.Key, tuple.Value);
			}

			return result;
		}

		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			// References are copied the same way into a fresh dictionary built from the delegate's
			// result.
			var result = new Dictionary<string, string>();
			var dictionaryReturn = context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context);
			foreach (var tuple in dictionaryReturn)
			{
				result.Add(tuple.Key, tuple.Value);
			}

			return result;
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
			// The out parameter is assigned before the delegate call, and the delegate then
			// supplies both the value and the true or false result.
			value = null;

			if (context.IDependsRelationshipImportInstance.TryGetValue(attributeName, attributeValue, context, out value) == true)
			{
				return true;
			}

			return false;
		}

		public override long GetLastRevisionId(ProjectGroupProfileRshp entity, ImportContext context)
		{
			// When the entity has no revision, the base implementation supplies the id instead of
			// this class.
			var revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null)
			{
				return revision.ProjectGroupProfileRshpRevisionPointId;
			}

			return base.GetLastRevisionId(entity, context);
		}

		public override void Initialize(ImportContextBase context)
		{
			// Deleted-entity registration is skipped entirely for state comparison imports. It
			// runs only when conflicts are resolved by configuration.
			if (context.Configuration.ImportMode != ImportMode.StateComparison)
			{
				if (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Configuration)
				{
					// The deleted relationship entities for the target project are read from
					// revision history through the NHibernate session.
					var deletedEntities = ProjectGroupProfileRshpRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
					foreach (var deletedEntity in deletedEntities)
					{
						// Each deleted entity is identified by its type, its relationship id and
						// its revision point id. The three string identifier slots are left empty.
						var identifier = new EntityRevisionImportIdentifier(typeof(ProjectGroupProfileRshp), deletedEntity.ProjectGroupProfileRshpId,
																			string.Empty, string.Empty,
																			string.Empty,
																			deletedEntity
																				.ProjectGroupProfileRshpRevisionPointId);
						context.ImportInformation.AddDeletedEntity(identifier);
					}
				}
			}
		}

		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			// As an iterator this method is lazy. The delegate's GetReferenceNames is not called
			// until the caller starts enumerating, and names are then passed through one at a time
			// in the delegate's order.
			foreach (var name in context.IDependsRelationshipImportInstance.GetReferenceNames(context))
			{
				yield return name; //// do not change the position of this statement
			}
		}

		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			// Attribute names are streamed lazily from the delegate in the same way.
			foreach (var name in context.IDependsRelationshipImportInstance.GetAttributeNames(context))
			{
				yield return name; //// do not change the position of this statement
			}
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			// Single-child collection names are likewise yielded on demand from the delegate's
			// sequence.
			foreach (var name in context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context))
			{
				yield return name; //// do not change the position of this statement
			}
		}

		public override void ResetRequiredReferences(ProjectGroupProfileRshp entity, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.ResetRequiredReferences(entity, context);
		}

		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			// Attribute checking is left entirely to the base importer.
			base.EnsureAttributeExists(attributes, context);
		}
		#endregion
	}
}
