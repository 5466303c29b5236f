/*
 * Serializes a WorkingWeekday into XML, writing its weekday as an enum attribute and nesting its
 * working day time intervals as child elements. During marking, MarkDependencies marks the owning
 * calendar and registers this weekday under that calendar's "WorkingWeekdays" relation, the same
 * key CalendarExport reads when writing. MarkChildren marks each interval with its children and
 * records it under "WorkingDayTimeIntervals". WriteXmiObjectElements later reads those recorded
 * intervals back and delegates each to the exporter for its runtime type.
 */
using System.Linq;
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>Class for exporting WorkingWeekday</summary>
	public class WorkingWeekdayExport : EntityExportBase<WorkingWeekday, ExportContext>
	{
		/// <see cref="EntityExportBase{TEntityType, TExportContext}.WriteXmiValueAttributes" />
		public override void WriteXmiValueAttributes(WorkingWeekday entity, XmlWriter writer, ExportContext context)
		{
			// The weekday is converted through the context's XmlEnumConvert, and it is the only
			// value attribute this exporter writes.
			writer.WriteAttributeString("Weekday", context.XmlEnumConvert.ToString(entity.Weekday));
		}

		/// <see cref="EntityExportBase{TEntityType, TExportContext}.WriteXmiReferenceAttributes" />
		public override void WriteXmiReferenceAttributes(WorkingWeekday entity, XmlWriter writer, ExportContext context)
		{
		}

		/// <see cref="EntityExportBase{TEntityType, TExportContext}.WriteFileStreamReferences" />
		public override void WriteFileStreamReferences(WorkingWeekday entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		/// <see cref="EntityExportBase{TEntityType, TExportContext}.WriteFileStreams" />
		public override void WriteFileStreams(WorkingWeekday entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		/// <see cref="EntityExportBase{TEntityType, TExportContext}.WriteXmiObjectElements" />
		public override void WriteXmiObjectElements(WorkingWeekday entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			// Only intervals recorded by MarkChildren under "WorkingDayTimeIntervals" are written
			// here, each nested under that same relation name.
			foreach(EntityIdentifier childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "WorkingDayTimeIntervals", context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "WorkingDayTimeIntervals", writer, context);
			}
		}

		/// <see cref="EntityExportBase{TEntityType, TExportContext}.MarkDependencies" />
		public override void MarkDependencies(WorkingWeekday entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// A weekday is checked for a single owner. When Calendar is set, HasParent becomes
			// true, the calendar is marked, and this weekday is recorded under its
			// "WorkingWeekdays" relation. With no calendar, nothing changes.
			var parentCalendarIdentifier = GetParentCalendarIdentifier(entity, context);
			if(parentCalendarIdentifier != null)
			{
				entityIdentifier.HasParent  = true;
				context.GetExporterInstance(parentCalendarIdentifier.Type).MarkForExport(parentCalendarIdentifier, context);
				AddMarkedChildEntity(parentCalendarIdentifier, "WorkingWeekdays", entityIdentifier, context);
			}
		}

		/// <see cref="EntityExportBase{TEntityType, TExportContext}.MarkChildren" />
		public override void MarkChildren(WorkingWeekday entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			foreach(EntityIdentifier childEntityIdentifier in GetChildWorkingDayTimeIntervalsIdentifiers(entity, context))
			{
				// Marks each interval together with its own children through the exporter for its
				// runtime type, then records it so the writing phase can find it.
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, "WorkingDayTimeIntervals", childEntityIdentifier, context);
			}
		}

		/// <see cref="EntityExportBase{TEntityType, TExportContext}.GetUuid" />
		public override string GetUuid(WorkingWeekday entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildWorkingDayTimeIntervalsIdentifiers(WorkingWeekday entity, ExportContext context)
		{
			// If the context excludes this relation, no intervals are marked, and so none are
			// written.
			if(this.ExportChildEntities(entity, "WorkingDayTimeIntervals", context) == false)
			{
				return System.Linq.Enumerable.Empty<EntityIdentifier>();
			}

			// Accepts every interval; only the ignore check below can drop one.
			System.Func<WorkingDayTimeInterval, bool> filterFunc = (WorkingDayTimeInterval childEntityInstance) => true;

			var childEntityIdentifiers = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
			foreach(var child in entity.WorkingDayTimeIntervals.Where(filterFunc))
			{
				// Ignored children are matched by the qualified key
				// "WorkingWeekday.WorkingDayTimeIntervals" together with the interval's Id.
				if(context.IgnoreChildByExport("WorkingWeekday.WorkingDayTimeIntervals", child.Id))
				{
					continue;
				}

				// As in CalendarExport, the identifier combines the runtime type with the id
				// EntityManager gives the child in this context.
				var id = new EntityIdentifier(child.GetType(), EntityManager.GetIdentifier(child, context));
				childEntityIdentifiers.Add(id);
			}

			// The collection is fully built before returning, so the intervals are enumerated once
			// per call.
			return childEntityIdentifiers;
		}

		/// <see cref="EntityExportBase{TEntityType, TExportContext}.GetOuid" />
		public override string GetOuid(WorkingWeekday entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		/// <summary>
		/// Returns null when the weekday has no calendar, which leaves MarkDependencies with
		/// nothing to mark.
		/// </summary>
		private static EntityIdentifier GetParentCalendarIdentifier(WorkingWeekday entity, ExportContext context)
		{
			var parent = entity.Calendar;
			if(parent != null)
			{
				return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
			}
			return null;
		}

		/// <see cref="EntityExportBase{TEntityType, TExportContext}.GetCuid" />
		public override string GetCuid(WorkingWeekday entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		/// <see cref="EntityExportBase{TEntityType, TExportContext}.GetLastRevisionId" />
		public override long GetLastRevisionId(WorkingWeekday entity, ExportContext context)
		{
			// Returns the latest revision's point id, or -1 when the weekday has no recorded
			// revision.
			var lastWorkingWeekdayRevision = entity.GetLastRevision(context.NHibernateSession);
			if(lastWorkingWeekdayRevision != null)
			{
				return lastWorkingWeekdayRevision.WorkingWeekdayRevisionPointId;
			}
			return -1;
		}
	}
}
