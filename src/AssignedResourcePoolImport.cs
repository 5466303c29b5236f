/*
 * Imports AssignedResourcePool entities from XMI; the only data they carry is one "ResourcePool"
 * reference and a parent link to a Project or ValueStream. GetReferences cuts the incoming
 * reference map down to that key. UpdateRequiredReferences resolves it to a pool that has already
 * been imported, through the ResourcePool importer, and CheckEqualityOnReferences compares it the
 * same way when merging. Attributes, file streams and child entities are not read. Revision data
 * from the NHibernate session backs the merge logic: Initialize registers deleted entities, while
 * CheckForModificationsOnTarget and GetLastRevisionId read stored revisions.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Collections.Generic;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class AssignedResourcePoolImport : EntityImportBase<AssignedResourcePool, ImportContext>
	{
		/// <summary>
		/// The pool must already be imported to be resolved. If QueryNewEntityForOldId finds
		/// nothing, the entity is registered as dependent on the pool's old id and
		/// SomeReferencesNotSet is returned, so it waits for the pool. If the map has no
		/// "ResourcePool" key, the pool stays null and the entity's existing pool is cleared.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(AssignedResourcePool entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			ResourcePool resourcePool = null;
			if (references.ContainsKey("ResourcePool"))
			{
				string text = references["ResourcePool"];
				// An invalid reference returns at once and leaves entity.ResourcePool untouched,
				// yet still reports AllReferencesNotNullOrIgnored, so the reference counts as
				// ignored rather than pending.
				if (!CheckReferenceIsValid(entity, entityId, oldId, text, parentEntity, references, context))
				{
					return RequiredReferencesState.AllReferencesNotNullOrIgnored;
				}
				resourcePool = context.ResourcePoolImportInstance.QueryNewEntityForOldId(text, context);
				if (resourcePool == null)
				{
					context.AddDependentUnsavedEntity(text, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
					return RequiredReferencesState.SomeReferencesNotSet;
				}
				// Undoes a dependency that an earlier, deferred attempt for this same reference
				// may have registered.
				context.RemoveDependentUnsavedEntityIfExists(text, oldId, parentEntity, xmlReader);
			}
			entity.ResourcePool = resourcePool;
			return RequiredReferencesState.AllReferencesNotNullOrIgnored;
		}

		public override void UpdateAttributes(AssignedResourcePool entity, Dictionary<string, string> attributes, ImportContext context)
		{
		}

		public override void ReadFileStreamReference(AssignedResourcePool entity, XmlReader reader, ImportContext context)
		{
		}

		public override void UpdateFileStream(AssignedResourcePool entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
		}

		public override void UpdateReferences(AssignedResourcePool entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
		}

		/// <summary>
		/// Elements outside the entities namespace are left to other handlers. An entity-namespace
		/// child without a type name aborts the import. Even a typed child is reported as not
		/// handled, since this entity has no child collections.
		/// </summary>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.ElementNotHandled;
			}
			if (GetEntityTypeName(xmlReader) == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}
			return ChildMergeState.ElementNotHandled;
		}

		/// <summary>
		/// A parent is set only for the "AssignedResourcePools" collection of a Project or a
		/// ValueStream. Any other parent type or property name leaves both parent links unchanged.
		/// </summary>
		public override void SetParent(AssignedResourcePool entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			if (parent is Project && parentChildPropertyName == "AssignedResourcePools")
			{
				entity.AssignedProject = (Project)parent;
			}
			else if (parent is ValueStream && parentChildPropertyName == "AssignedResourcePools")
			{
				entity.AssignedValueStream = (ValueStream)parent;
			}
		}

		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return true;
		}

		/// <summary>
		/// XmlConvert.ToGuid throws a FormatException for text that is not a GUID, so a malformed
		/// id stops the import here.
		/// </summary>
		public override void SetUuid(AssignedResourcePool entity, string uuid, ImportContext context)
		{
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}

		public override string GetUuid(AssignedResourcePool entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		public override void SetOuid(AssignedResourcePool entity, string ouid, ImportContext context)
		{
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}

		public override string GetOuid(AssignedResourcePool entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		public override void SetCuid(AssignedResourcePool entity, string cuid, ImportContext context)
		{
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}

		public override string GetCuid(AssignedResourcePool entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		public override void SetIsStub(AssignedResourcePool entity, bool value, ImportContext context)
		{
			entity.Stub = value;
		}

		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			return false;
		}

		/// <summary>
		/// Reports a change on the target when the revision stored at the merge replication point
		/// has an older EntityVersion than the live entity. For example, revision version 3 against
		/// entity version 5 gives true. Finding no revision at that point gives false.
		/// </summary>
		public override bool CheckForModificationsOnTarget(AssignedResourcePool entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			AssignedResourcePoolRevision revisionByRevisionPointId = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			if (revisionByRevisionPointId != null && revisionByRevisionPointId.EntityVersion < entity.Version)
			{
				return true;
			}
			return false;
		}

		public override bool CheckEqualityOnAttributes(AssignedResourcePool entity, Dictionary<string, string> attributes, ImportContext context)
		{
			return true;
		}

		/// <summary>
		/// With entity pool Id 7, a reference that resolves to Id 7 gives Equal and one that
		/// resolves to Id 9 gives NoSimilarityFound. If the referenced pool has not been imported
		/// yet, ReferenceDifferent is returned because no comparison is possible. A null value
		/// under the key counts as Equal.
		/// </summary>
		public override ComparisionState CheckEqualityOnReferences(AssignedResourcePool entity, Dictionary<string, string> references, ImportContext context)
		{
			if (references.ContainsKey("ResourcePool"))
			{
				if (entity.ResourcePool == null)
				{
					return ComparisionState.NoSimilarityFound;
				}
				string text = references["ResourcePool"];
				if (text != null)
				{
					ResourcePool resourcePool = context.ResourcePoolImportInstance.QueryNewEntityForOldId(text, context);
					if (resourcePool == null)
					{
						return ComparisionState.ReferenceDifferent;
					}
					if (entity.ResourcePool.Id != resourcePool.Id)
					{
						return ComparisionState.NoSimilarityFound;
					}
				}
			}
			else if (entity.ResourcePool != null)
			{
				return ComparisionState.NoSimilarityFound;
			}
			return ComparisionState.Equal;
		}

		public override ComparisionState PerformPreliminaryFileStreamCheck(AssignedResourcePool entity, XmlReader reader, ImportContext context)
		{
			return ComparisionState.Equal;
		}

		public override bool CheckEqualityOnFileStreams(AssignedResourcePool entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			return true;
		}

		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			return new Dictionary<string, string>();
		}

		/// <summary>
		/// Only the "ResourcePool" entry is copied and every other key is dropped, so the later
		/// steps see at most this one reference.
		/// </summary>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			if (xmlReferences.ContainsKey("ResourcePool"))
			{
				dictionary.Add("ResourcePool", xmlReferences["ResourcePool"]);
			}
			return dictionary;
		}

		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
		}

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
		}

		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;
			return false;
		}

		/// <summary>
		/// Uses the revision point id of the entity's latest revision and defers to the base class
		/// when no revision exists.
		/// </summary>
		public override long GetLastRevisionId(AssignedResourcePool entity, ImportContext context)
		{
			AssignedResourcePoolRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastRevision != null)
			{
				return lastRevision.AssignedResourcePoolRevisionPointId;
			}
			return base.GetLastRevisionId(entity, context);
		}

		/// <summary>
		/// Runs only when ImportMode is not 0 and conflict resolution is Default. It registers each
		/// deleted AssignedResourcePool revision of the target project as a deleted entity, keyed
		/// by entity id and revision point id, with empty uuid, ouid and cuid strings.
		/// </summary>
		public override void Initialize(ImportContextBase context)
		{
			if (context.Configuration.ImportMode != 0 && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Default)
			{
				foreach (AssignedResourcePoolRevision deletedEntity in AssignedResourcePoolRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
				{
					EntityRevisionImportIdentifier entityRevisionPointIdentifier = new EntityRevisionImportIdentifier(typeof(AssignedResourcePool), deletedEntity.AssignedResourcePoolId, string.Empty, string.Empty, string.Empty, deletedEntity.AssignedResourcePoolRevisionPointId);
					context.ImportInformation.AddDeletedEntity(entityRevisionPointIdentifier);
				}
			}
		}

		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			yield return "ResourcePool";
		}

		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			return new List<string>();
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			return new List<string>();
		}

		/// <summary>
		/// Clears the single required reference that UpdateRequiredReferences sets.
		/// </summary>
		public override void ResetRequiredReferences(AssignedResourcePool entity, ImportContext context)
		{
			entity.ResourcePool = null;
		}

		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}
	}
}
