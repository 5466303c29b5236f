/*
 * Imports EmployeePresence elements from XMI and merges them into the target database. The entity
 * has no attributes or references of its own, so attribute and reference lookups return empty
 * collections, equality checks report equal, and UpdateRequiredReferences reports Merged; merging
 * effectively concerns identity, the parent link and the EmployeePresenceEntries collection.
 * MergeChildElement routes "EmployeePresenceEntries" elements in the entities namespace to
 * collection merging, and SetParent attaches the entity to a DatabaseUser under the
 * "EmployeePresence" property used by the exporter. ReadChildEntities records existing entries in
 * ImportInformation, Initialize registers deleted revisions when merging without conflict
 * management, and CheckForModificationsOnTarget detects local changes since a replication point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityConflicts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	using Entities;

	using EntityConflicts = Ixtevo.Objectif.Components.EntityComponent.EntityConflicts;

	/// <summary>
	/// Importer counterpart to EmployeePresenceExport; its child key "EmployeePresenceEntries" and
	/// parent key "EmployeePresence" match the names used there.
	/// </summary>
	public class EmployeePresenceImport : EntityImportBase<EmployeePresence, ImportContext>
	{
		public override RequiredReferencesState UpdateRequiredReferences(EmployeePresence entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			// There are no required references to resolve, so the entity is reported as merged at
			// once.
			return RequiredReferencesState.Merged;
		}

		public override void UpdateAttributes(EmployeePresence entity, Dictionary<string, string> attributes, ImportContext context)
		{
		}

		public override void ReadFileStreamReference(EmployeePresence entity, XmlReader reader, ImportContext context)
		{
		}

		public override void UpdateFileStream(EmployeePresence entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
		}

		public override void UpdateReferences(EmployeePresence entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
		}

		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				// Ensure that only entities are selected. The namespace-check is needed, when the entity name is the same as
				// the name of a property, e.g. 'ToDoItems'
				return ChildMergeState.Merged;
			}

			// Each child element must declare its entity type; a missing type name aborts the
			// import with an ImportException.
			var entityLocalName = GetEntityTypeName(xmlReader);
			if (entityLocalName == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}

			// Stays null in ReadOnly mode, where the collection merge is skipped and
			// MergeOrCreateEntity receives no prior identifier.
			EntityImportIdentifier entityImportIdentifier = null;
			switch (xmlReader.LocalName)
			{
				case "EmployeePresenceEntries":
					if (context.Configuration.ImportMode != ImportMode.ReadOnly)
					{
						MergeChildCollection(xmlReader, entityIdentifier, "EmployeePresenceEntries", entityLocalName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref entityImportIdentifier);
					}
					return MergeOrCreateEntity(xmlReader, entityLocalName, entityIdentifier, "EmployeePresenceEntries", entityImportIdentifier, context, parentImportMode);
			}
			// Child elements with any other local name are ignored and reported as merged.
			return ChildMergeState.Merged;
		}

		public override void SetParent(EmployeePresence entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			// Both the parent type and the property name must match; any other parent is ignored
			// without error.
			if (parent is DatabaseUser && parentChildPropertyName == "EmployeePresence")
			{
				entity.DatabaseUser = (DatabaseUser)parent;
			}
		}

		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return true;
		}

		public override void SetUuid(EmployeePresence entity, string uuid, ImportContext context)
		{
			// XmlConvert.ToGuid throws a FormatException for text that is not a GUID, so a
			// malformed identifier stops the import here.
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}

		public override string GetUuid(EmployeePresence entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		public override void SetOuid(EmployeePresence entity, string ouid, ImportContext context)
		{
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}

		public override string GetOuid(EmployeePresence entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		public override void SetCuid(EmployeePresence entity, string cuid, ImportContext context)
		{
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}

		public override string GetCuid(EmployeePresence entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		public override void SetIsStub(EmployeePresence entity, bool value, ImportContext context)
		{
			entity.Stub = value;
		}

		/// <summary>
		/// Must list the same names that MergeChildElement handles, otherwise a child element would
		/// not be treated as one.
		/// </summary>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			var isXmiChildElement = false;
			switch (localName)
			{
				case "EmployeePresenceEntries":
					isXmiChildElement = true;
					break;
			}
			return isXmiChildElement;
		}

		public override bool CheckForModificationsOnTarget(EmployeePresence entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			// Example: if the revision stored at the replication point has EntityVersion 3 and the
			// entity is now at Version 5, it was changed locally and true is returned; with no
			// revision at that point, false is returned.
			var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			if (revision != null && revision.EntityVersion < entity.Version)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// With no attributes, references or file streams, every comparison reports equality, so
		/// conflicts can only arise from versions or children.
		/// </summary>
		public override bool CheckEqualityOnAttributes(EmployeePresence entity, Dictionary<string, string> attributes, ImportContext context)
		{
			return true;
		}

		public override ComparisionState CheckEqualityOnReferences(EmployeePresence entity, Dictionary<string, string> references, ImportContext context)
		{
			return ComparisionState.Equal;
		}

		public override ComparisionState PerformPreliminaryFileStreamCheck(EmployeePresence entity, XmlReader reader, ImportContext context)
		{
			return ComparisionState.Equal;
		}

		public override bool CheckEqualityOnFileStreams(EmployeePresence entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			return true;
		}

		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			// Any XML attributes or references passed in are discarded, because the entity defines
			// none.
			return new Dictionary<string, string>();
		}

		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			return new Dictionary<string, string>();
		}

		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			// Existing entries are the only children, so reading children means registering this
			// one collection.
			ReadEmployeePresenceEntriesChild(entityIdentifier, context);
		}

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			// Removal is delegated to the base class for the single child collection.
			RemoveChildrenFromCollection("EmployeePresenceEntries", entityIdentifier, context, replicationPoint);
		}

		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			// No attribute needs conversion, so the out value is null and false signals nothing
			// was parsed.
			value = null;
			return false;
		}

		public override long GetLastRevisionId(EmployeePresence entity, ImportContext context)
		{
			var lastRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastRevision != null)
			{
				return lastRevision.EmployeePresenceRevisionPointId;
			}
			// Unlike the exporter, which returns -1, a missing revision falls back to the base
			// class result here.
			return base.GetLastRevisionId(entity, context);
		}

		public override void Initialize(ImportContextBase context)
		{
			var isMergeToDatabase = context.Configuration.ImportMode != ImportMode.ReadOnly;
			// Deleted-entity tracking applies only when writing to the database and conflicts are
			// not managed.
			if (isMergeToDatabase && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Unmanaged)
			{
				// Fetches deletion revisions for the target project through the NHibernate
				// session.
				var deleteRevisions = EmployeePresenceRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
				foreach (var deleteRevision in deleteRevisions)
				{
					// Each deleted entity is keyed by type, entity id and revision point id; the
					// three unique identifiers are left empty.
					var deleteEntityId = new EntityRevisionImportIdentifier(typeof(EmployeePresence), deleteRevision.EmployeePresenceId, string.Empty, string.Empty, string.Empty, deleteRevision.EmployeePresenceRevisionPointId);
					context.ImportInformation.AddDeletedEntity(deleteEntityId);
				}
			}
		}

		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			// The three name lists are empty because the entity has no references, attributes or
			// single-child collections.
			return new List<string>();
		}

		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			return new List<string>();
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			return new List<string>();
		}

		public override void ResetRequiredReferences(EmployeePresence entity, ImportContext context)
		{
		}

		/// <summary>
		/// Adds no checks beyond the base class, since there are no attributes to supply.
		/// </summary>
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}

		private void ReadEmployeePresenceEntriesChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			// The parent is loaded by id so its current entries can be enumerated.
			var entity = EntityManager.Load<EmployeePresence>(entityIdentifier.Id, context);

			// Accepts every entry; no entry is excluded when existing children are recorded.
			Func<EmployeePresenceEntry, bool> isEntityChildToImport =
			delegate (EmployeePresenceEntry childEntityInstance)
			{
				return true;
			};

			foreach (var childEntityInstance in entity.EmployeePresenceEntries.Where(isEntityChildToImport))
			{
				// Each existing entry is recorded under "EmployeePresenceEntries" with its uuid,
				// ouid, cuid and deviance identifier, all obtained from the entry importer in the
				// context.
				context.ImportInformation.AddChildEntity(entityIdentifier, "EmployeePresenceEntries", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.EmployeePresenceEntryImportInstance.GetUuid(childEntityInstance, context), context.EmployeePresenceEntryImportInstance.GetOuid(childEntityInstance, context), context.EmployeePresenceEntryImportInstance.GetCuid(childEntityInstance, context), context.EmployeePresenceEntryImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
			}
		}
	}
}
