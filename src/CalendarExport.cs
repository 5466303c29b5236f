/*
 * Serializes a Calendar entity into XMI-style XML attributes and nested elements, and takes part
 * in a two-phase export driven by the base class and the shared ExportContext. In the marking
 * phase, MarkDependencies marks each non-null owner (user, project user, resource pool user,
 * project) and registers the calendar under that owner's "Calendars" relation. Also in that phase,
 * MarkChildren marks each working weekday with its children and registers it under
 * "WorkingWeekdays". In the writing phase, WriteXmiObjectElements reads those recorded weekdays
 * back and delegates each to the exporter for its runtime type, while identity strings and the
 * last revision id are read straight from the entity.
 */
using System.Linq;
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>Class for exporting Calendar</summary>
	public class CalendarExport : EntityExportBase<Calendar, ExportContext>
	{
		/// <see cref="EntityExportBase{TEntityType, TExportContext}.WriteXmiValueAttributes" />
		public override void WriteXmiValueAttributes(Calendar entity, XmlWriter writer, ExportContext context)
		{
			// Enum values go through the context's XmlEnumConvert rather than a plain ToString,
			// and these three attributes are written unconditionally, unlike the two dates below.
			writer.WriteAttributeString("AvailableWorkingTimeUnit", context.XmlEnumConvert.ToString(entity.AvailableWorkingTimeUnit));
			writer.WriteAttributeString("CalendarType", context.XmlEnumConvert.ToString(entity.CalendarType));
			// XmlConvert.ToString gives a culture-invariant XML representation, so the number does
			// not depend on the exporting machine's locale.
			writer.WriteAttributeString("AvailableWorkingTime", XmlConvert.ToString(entity.AvailableWorkingTime));
			// The attribute is written only when the context allows this property and the nullable
			// date has a value; otherwise it is left out entirely rather than written empty.
			if(this.ExportProperty("ValidFromDate", context))
			{
				// in this case the type is an optional value type
				if(entity.ValidFromDate.HasValue)
				{
					// Utc mode converts a local-time value to UTC before formatting, so the
					// exported date does not depend on the exporting machine's time zone.
					writer.WriteAttributeString("ValidFromDate", XmlConvert.ToString(entity.ValidFromDate.Value, XmlDateTimeSerializationMode.Utc));
				}
			}
			// Same two-level check as ValidFromDate; either date can be present without the other.
			if(this.ExportProperty("ValidToDate", context))
			{
				// in this case the type is an optional value type
				if(entity.ValidToDate.HasValue)
				{
					writer.WriteAttributeString("ValidToDate", XmlConvert.ToString(entity.ValidToDate.Value, XmlDateTimeSerializationMode.Utc));
				}
			}
		}

		/// <see cref="EntityExportBase{TEntityType, TExportContext}.WriteXmiReferenceAttributes" />
		public override void WriteXmiReferenceAttributes(Calendar entity, XmlWriter writer, ExportContext context)
		{
		}

		/// <see cref="EntityExportBase{TEntityType, TExportContext}.WriteFileStreamReferences" />
		public override void WriteFileStreamReferences(Calendar entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		/// <see cref="EntityExportBase{TEntityType, TExportContext}.WriteFileStreams" />
		public override void WriteFileStreams(Calendar entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		/// <see cref="EntityExportBase{TEntityType, TExportContext}.WriteXmiObjectElements" />
		public override void WriteXmiObjectElements(Calendar entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			// Reads back the identifiers that MarkChildren stored under the "WorkingWeekdays" key,
			// so only weekdays marked earlier are written. Each one is handed to the exporter
			// resolved from its type and nested under the same relation name.
			foreach(EntityIdentifier childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "WorkingWeekdays", context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "WorkingWeekdays", writer, context);
			}
		}

		/// <see cref="EntityExportBase{TEntityType, TExportContext}.MarkDependencies" />
		public override void MarkDependencies(Calendar entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// The four owner checks are independent. A calendar with both a User and a Project,
			// for example, is marked for and registered under both owners. HasParent is set by
			// whichever owner applies, and with no owner it is left untouched.
			var parentUserIdentifier = GetParentUserIdentifier(entity, context);
			if(parentUserIdentifier != null)
			{
				entityIdentifier.HasParent  = true;
				// The owner is marked with MarkForExport rather than the WithChildren variant used
				// in MarkChildren, and this calendar is then recorded as its child under
				// "Calendars".
				context.GetExporterInstance(parentUserIdentifier.Type).MarkForExport(parentUserIdentifier, context);
				AddMarkedChildEntity(parentUserIdentifier, "Calendars", entityIdentifier, context);
			}
			var parentProjectUserIdentifier = GetParentProjectUserIdentifier(entity, context);
			if(parentProjectUserIdentifier != null)
			{
				entityIdentifier.HasParent  = true;
				context.GetExporterInstance(parentProjectUserIdentifier.Type).MarkForExport(parentProjectUserIdentifier, context);
				AddMarkedChildEntity(parentProjectUserIdentifier, "Calendars", entityIdentifier, context);
			}
			var parentResourcePoolUserIdentifier = GetParentResourcePoolUserIdentifier(entity, context);
			if(parentResourcePoolUserIdentifier != null)
			{
				entityIdentifier.HasParent  = true;
				context.GetExporterInstance(parentResourcePoolUserIdentifier.Type).MarkForExport(parentResourcePoolUserIdentifier, context);
				AddMarkedChildEntity(parentResourcePoolUserIdentifier, "Calendars", entityIdentifier, context);
			}
			var parentProjectIdentifier = GetParentProjectIdentifier(entity, context);
			if(parentProjectIdentifier != null)
			{
				entityIdentifier.HasParent  = true;
				context.GetExporterInstance(parentProjectIdentifier.Type).MarkForExport(parentProjectIdentifier, context);
				AddMarkedChildEntity(parentProjectIdentifier, "Calendars", entityIdentifier, context);
			}
		}

		/// <see cref="EntityExportBase{TEntityType, TExportContext}.MarkChildren" />
		public override void MarkChildren(Calendar entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// Each weekday is marked together with its own children by the exporter for its
			// runtime type. It is then recorded under "WorkingWeekdays" so WriteXmiObjectElements
			// can find it.
			foreach(EntityIdentifier childEntityIdentifier in GetChildWorkingWeekdaysIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, "WorkingWeekdays", childEntityIdentifier, context);
			}
		}

		/// <see cref="EntityExportBase{TEntityType, TExportContext}.GetUuid" />
		public override string GetUuid(Calendar entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildWorkingWeekdaysIdentifiers(Calendar entity, ExportContext context)
		{
			// When the context excludes this relation, no weekdays are marked, and so none are
			// written later.
			if(this.ExportChildEntities(entity, "WorkingWeekdays", context) == false)
			{
				return System.Linq.Enumerable.Empty<EntityIdentifier>();
			}

			// The filter accepts every weekday, so selection here rests only on the ignore check
			// below.
			System.Func<WorkingWeekday, bool> filterFunc = (WorkingWeekday childEntityInstance) => true;

			var childEntityIdentifiers = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
			foreach(var child in entity.WorkingWeekdays.Where(filterFunc))
			{
				// The ignore key is qualified with the owning type ("Calendar.WorkingWeekdays")
				// and matched against the child's Id, so an excluded child is skipped before any
				// identifier is built for it.
				if(context.IgnoreChildByExport("Calendar.WorkingWeekdays", child.Id))
				{
					continue;
				}

				// The identifier pairs the child's runtime type with the id EntityManager gives it
				// in this context; exporter lookups in MarkChildren and WriteXmiObjectElements use
				// this type.
				var id = new EntityIdentifier(child.GetType(), EntityManager.GetIdentifier(child, context));
				childEntityIdentifiers.Add(id);
			}

			// Returns a filled collection rather than a lazy sequence, so the entity's weekdays
			// are enumerated and filtered once, here.
			return childEntityIdentifiers;
		}

		/// <see cref="EntityExportBase{TEntityType, TExportContext}.GetOuid" />
		public override string GetOuid(Calendar entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		/// <see cref="EntityExportBase{TEntityType, TExportContext}.GetCuid" />
		public override string GetCuid(Calendar entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		/// <summary>
		/// Returns null when the calendar has no user, which MarkDependencies treats as no owner of
		/// that kind; the three other parent helpers below follow the same pattern for their own
		/// reference.
		/// </summary>
		private static EntityIdentifier GetParentUserIdentifier(Calendar entity, ExportContext context)
		{
			var parent = entity.User;
			if(parent != null)
			{
				return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
			}
			return null;
		}

		/// <see cref="EntityExportBase{TEntityType, TExportContext}.GetLastRevisionId" />
		public override long GetLastRevisionId(Calendar entity, ExportContext context)
		{
			// -1 marks a calendar with no recorded revision; otherwise the revision point id of
			// the latest revision is returned.
			var lastCalendarRevision = CalendarRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
			if(lastCalendarRevision != null)
			{
				return lastCalendarRevision.CalendarRevisionPointId;
			}
			return -1;
		}

		private static EntityIdentifier GetParentProjectUserIdentifier(Calendar entity, ExportContext context)
		{
			var parent = entity.ProjectUser;
			if(parent != null)
			{
				return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
			}
			return null;
		}

		private static EntityIdentifier GetParentResourcePoolUserIdentifier(Calendar entity, ExportContext context)
		{
			var parent = entity.ResourcePoolUser;
			if(parent != null)
			{
				return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
			}
			return null;
		}

		private static EntityIdentifier GetParentProjectIdentifier(Calendar entity, ExportContext context)
		{
			var parent = entity.Project;
			if(parent != null)
			{
				return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
			}
			return null;
		}
	}
}
