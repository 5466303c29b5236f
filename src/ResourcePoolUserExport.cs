/*
 * Serializes a resource pool user into XMI, handing most steps to the shared element exporter from
 * the context and adding the user's availability, the user reference and the calendar children.
 * Calendars follow a two-phase flow. MarkChildren selects them, marks each one with its subtree
 * and records it under the "Calendars" role, and WriteXmiObjectElements later writes only those
 * recorded identifiers. The referenced user is written as an XMI id, and MarkDependencies marks
 * that same user for export alongside the pool user. The revision id comes from the context's
 * NHibernate session, and -1 means there is no revision.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;


namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class ResourcePoolUserExport : EntityExportBase<ResourcePoolUser, ExportContext>
	{
		public override void WriteXmiValueAttributes(ResourcePoolUser entity, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

			// RelativeAvailability is always written, without any ExportProperty check, as
			// culture-invariant XML text.
			writer.WriteAttributeString("RelativeAvailability", XmlConvert.ToString(entity.RelativeAvailability));
		}

		public override void WriteXmiReferenceAttributes(ResourcePoolUser entity, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
			// The User attribute holds the id the user exporter gives the referenced user;
			// MarkDependencies marks that same user, so the exported element this id names is part
			// of the export.
			writer.WriteAttributeString("User", context.UserExportInstance.GetXmiId(entity.User, context));
		}

		public override void WriteFileStreamReferences(ResourcePoolUser entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(ResourcePoolUser entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(ResourcePoolUser entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			// The shared element content is written before the calendar children.
			context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

			// write child objects
			foreach (EntityIdentifier childIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "Calendars", context))
			{
				// The exporter is chosen by each calendar's runtime type.
				context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "Calendars", writer, context);
			}
		}

		public override void MarkDependencies(ResourcePoolUser entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// Dependencies of the shared element part are marked first, then the referenced user.
			context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

			EntityIdentifier associatedUserIdentifier = GetAssociatedUserIdentifier(entity, context);
			// The user is marked with MarkForExport, not with the MarkForExportWithChildren used
			// for calendars below.
			context.GetExporterInstance(associatedUserIdentifier.Type).MarkForExport(associatedUserIdentifier, context);
		}

		public override void MarkChildren(ResourcePoolUser entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);

			// mark child objects for export
			foreach (var childIdentifier in GetChildCalendarsIdentifiers(entity, context))
			{
				// Each calendar is marked together with its own children, so its subtree goes into
				// the export.
				context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
				// The role name must be "Calendars", matching the lookup in
				// WriteXmiObjectElements, or the calendar is marked but never written.
				this.AddMarkedChildEntity(entityIdentifier, "Calendars", childIdentifier, context);
			}
		}

		public override string GetUuid(ResourcePoolUser entity, ExportContext context)
		{
			return context.IElementExportInstance.GetUuid(entity, context);
		}

		private static EntityIdentifier GetParentResourcePoolIdentifier(ResourcePoolUser entity, ExportContext context)
		{
			var parentEntityInstance = entity.ResourcePool;
			if (parentEntityInstance != null)
			{
				return new EntityIdentifier(parentEntityInstance.GetType(), EntityManager.GetIdentifier(parentEntityInstance, context));
			}
			return null;
		}

		public override string GetOuid(ResourcePoolUser entity, ExportContext context)
		{
			return context.IElementExportInstance.GetOuid(entity, context);
		}

		private EntityIdentifier GetAssociatedUserIdentifier(ResourcePoolUser entity, ExportContext context)
		{
			var associatedEntityInstance = entity.User;
			// A pool user with no User yields null instead of an identifier.
			return (associatedEntityInstance != null) ? new EntityIdentifier(associatedEntityInstance.GetType(), EntityManager.GetIdentifier(associatedEntityInstance, context)) : null;
		}

		public override string GetCuid(ResourcePoolUser entity, ExportContext context)
		{
			return context.IElementExportInstance.GetCuid(entity, context);
		}

		public override long GetLastRevisionId(ResourcePoolUser entity, ExportContext context)
		{
			ResourcePoolUserRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastRevision != null)
			{
				return lastRevision.ResourcePoolUserRevisionPointId;
			}

			// -1 is returned when GetLastRevision finds no revision for this pool user.
			return -1;
		}

		private IEnumerable<EntityIdentifier> GetChildCalendarsIdentifiers(ResourcePoolUser entity, ExportContext context)
		{
			// When the context turns off the Calendars collection for this entity, an empty
			// sequence is returned and no calendar is marked.
			if (!ExportChildEntities(entity, "Calendars", context))
			{
				return Enumerable.Empty<EntityIdentifier>();
			}

			// This predicate keeps every calendar; only IgnoreChildByExport below removes any.
			Func<Calendar, bool> query = childEntityInstance => true;

			Collection<EntityIdentifier> retval = new Collection<EntityIdentifier>();
			foreach (Calendar childEntityInstance in entity.Calendars.Where(query))
			{
				// Exclusions are matched by the key "ResourcePoolUser.Calendars" plus the
				// calendar's Id, so excluding an Id here does not affect other collections.
				if (context.IgnoreChildByExport("ResourcePoolUser.Calendars", childEntityInstance.Id))
				{
					continue;
				}
				// The identifier pairs the runtime type, which later picks the exporter, with the
				// id EntityManager gives the calendar in this context.
				EntityIdentifier childIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				retval.Add(childIdentifier);
			}

			return retval;
		}

	}
}
