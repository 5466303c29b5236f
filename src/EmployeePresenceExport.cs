/*
 * Exports EmployeePresence entities, whose only XMI content is their nested
 * EmployeePresenceEntries; they have no value or reference attributes. Export runs in two phases
 * here: MarkDependencies registers the entity under its DatabaseUser parent via
 * AddMarkedChildEntity with "EmployeePresence", and MarkChildren marks each exportable entry and
 * registers it under this entity with "EmployeePresenceEntries". WriteXmiObjectElements later
 * reads those marked identifiers back and hands each one to the exporter for its type, so an entry
 * is written only if it was marked earlier. GetLastRevisionId reports the entity's latest revision
 * point id, or -1 when there is none.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using System.Xml.Xsl;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using Entities;

	public class EmployeePresenceExport : EntityExportBase<EmployeePresence, ExportContext>
	{
		public override void WriteXmiValueAttributes(EmployeePresence entity, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteXmiReferenceAttributes(EmployeePresence entity, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteFileStreamReferences(EmployeePresence entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteFileStreams(EmployeePresence entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteXmiObjectElements(EmployeePresence entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			// Only entries recorded by MarkChildren under this key are written; entries skipped
			// during marking never appear in the output.
			foreach (var childElementProperty in GetMarkedChildrenIdentifiers(entityIdentifier, "EmployeePresenceEntries", context))
			{
				// Each entry is written by the exporter for its runtime type, using the collection
				// name as the element name.
				context.GetExporterInstance(childElementProperty.Type).Write(childElementProperty, "EmployeePresenceEntries", writer, context);
			}
		}

		public override void MarkDependencies(EmployeePresence entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			var parentDatabaseUserIdentifier = GetParentDatabaseUserIdentifier(entity, context);
			// The presence is nested inside its database user, so it is written as part of that
			// user rather than separately.
			entityIdentifier.HasParent = true;
			context.GetExporterInstance(parentDatabaseUserIdentifier.Type).MarkForExport(parentDatabaseUserIdentifier, context);
			AddMarkedChildEntity(parentDatabaseUserIdentifier, "EmployeePresence", entityIdentifier, context);
		}

		public override void MarkChildren(EmployeePresence entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			foreach (var childEntityIdentifier in GetChildEmployeePresenceEntriesIdentifiers(entity, context))
			{
				// MarkForExportWithChildren lets each entry mark its own descendants before it is
				// registered here.
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, "EmployeePresenceEntries", childEntityIdentifier, context);
			}
		}

		private IEnumerable<EntityIdentifier> GetChildEmployeePresenceEntriesIdentifiers(EmployeePresence entity, ExportContext context)
		{
			// When the context excludes this collection, no entries are marked and
			// WriteXmiObjectElements finds none to write.
			if (ExportChildEntities(entity, "EmployeePresenceEntries", context))
			{
				// This predicate accepts every entry; the only per-entry filtering is the
				// IgnoreChildByExport check below.
				Func<EmployeePresenceEntry, bool> isEntityChildToExport =
				delegate (EmployeePresenceEntry childEntityInstance)
				{
					return true;
				};

				var result = new Collection<EntityIdentifier>();
				var childEntities = entity.EmployeePresenceEntries.Where(isEntityChildToExport);

				foreach (var childEntityInstance in childEntities)
				{
					// The ignore lookup is keyed by "Owner.Property" plus the entry's Id, so an
					// entry can be excluded from this collection individually.
					if (context.IgnoreChildByExport("EmployeePresence.EmployeePresenceEntries", childEntityInstance.Id))
					{
						continue;
					}
					else
					{
						// The identifier is built from the runtime type, so the lookup by Type in
						// MarkChildren picks the matching exporter.
						var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
						result.Add(childEntityIdentifier);
					}
				}
				return result;
			}
			else
			{
				return Enumerable.Empty<EntityIdentifier>();
			}
		}

		public override string GetUuid(EmployeePresence entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		public override string GetOuid(EmployeePresence entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		/// <summary>
		/// Returns null when the presence has no DatabaseUser.
		/// </summary>
		private static EntityIdentifier GetParentDatabaseUserIdentifier(EmployeePresence entity, ExportContext context)
		{
			var databaseUser = entity.DatabaseUser;
			if (databaseUser != null)
			{
				return new EntityIdentifier(databaseUser.GetType(), EntityManager.GetIdentifier(databaseUser, context));
			}
			return null;
		}

		public override string GetCuid(EmployeePresence entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		public override long GetLastRevisionId(EmployeePresence entity, ExportContext context)
		{
			// The last revision is read through the context's NHibernate session; -1 marks an
			// entity that has no recorded revision.
			var lastRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastRevision != null)
			{
				return lastRevision.EmployeePresenceRevisionPointId;
			}
			return -1;
		}
	}
}
