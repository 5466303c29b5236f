/*
 * Exports WorkingDayTimeInterval entities to XMI as leaf entries. They carry only start, end and
 * type value attributes and write no references, file streams or nested elements. MarkDependencies
 * marks the owning working weekday and working day as parents and records the interval as a
 * WorkingDayTimeIntervals child of each. This lets the interval be nested under the element of
 * whichever parent is written. Identity strings and the last revision point come from the entity
 * itself.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class WorkingDayTimeIntervalExport : EntityExportBase<WorkingDayTimeInterval, ExportContext>
    {
        public override void WriteXmiValueAttributes(WorkingDayTimeInterval entity, XmlWriter writer, ExportContext context)
        {
            // Both times use Utc serialization mode, so a local DateTime is converted to UTC
            // before it is written. The interval type is written through the context's
            // XmlEnumConvert, like the other enum attributes in these exporters.
            writer.WriteAttributeString("StartTime", XmlConvert.ToString(entity.StartTime, XmlDateTimeSerializationMode.Utc));
            writer.WriteAttributeString("EndTime", XmlConvert.ToString(entity.EndTime, XmlDateTimeSerializationMode.Utc));
            writer.WriteAttributeString("WorkingDayTimeIntervalType", context.XmlEnumConvert.ToString(entity.WorkingDayTimeIntervalType));
        }

        public override void WriteXmiReferenceAttributes(WorkingDayTimeInterval entity, XmlWriter writer, ExportContext context)
        {

        }

        public override void WriteFileStreamReferences(WorkingDayTimeInterval entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {

        }

        public override void WriteFileStreams(WorkingDayTimeInterval entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {

        }

        public override void WriteXmiObjectElements(WorkingDayTimeInterval entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {

        }

        /// <summary>
        /// An interval may belong to a weekday, a day, or both, and HasParent is set if either
        /// exists. Each parent's exporter is asked to mark its entity, so the parent element exists
        /// to hold this interval.
        /// </summary>
        public override void MarkDependencies(WorkingDayTimeInterval entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Marking for export is needed or else the parent entities won't be exported if no other entity keeps a reference to such parents

            var parentWorkingWeekday = GetParentWorkingWeekdayIdentifier(entity, context);
            if (parentWorkingWeekday != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentWorkingWeekday.Type).MarkForExport(parentWorkingWeekday, context);
                this.AddMarkedChildEntity(parentWorkingWeekday, "WorkingDayTimeIntervals", entityIdentifier, context);
            }

            var parentWorkingDay = GetParentWorkingDayIdentifier(entity, context);
            if (parentWorkingDay != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentWorkingDay.Type).MarkForExport(parentWorkingDay, context);
                this.AddMarkedChildEntity(parentWorkingDay, "WorkingDayTimeIntervals", entityIdentifier, context);
            }
        }

        public override void MarkChildren(WorkingDayTimeInterval entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Nothing to mark
        }
        public override string GetUuid(WorkingDayTimeInterval entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Builds the identifier from the weekday's runtime type, so GetExporterInstance resolves
        /// the exporter for that exact type. A null weekday yields null, and the parent is skipped.
        /// </summary>
        private static EntityIdentifier GetParentWorkingWeekdayIdentifier(WorkingDayTimeInterval entity, ExportContext context)
        {
            var workingWeekday = entity.WorkingWeekday;
            return workingWeekday != null ? new EntityIdentifier(workingWeekday.GetType(), EntityManager.GetIdentifier(workingWeekday, context)) : null;
        }
        public override string GetOuid(WorkingDayTimeInterval entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Handles null the same way as the weekday lookup: an interval without a working day
        /// contributes no parent.
        /// </summary>
        private static EntityIdentifier GetParentWorkingDayIdentifier(WorkingDayTimeInterval entity, ExportContext context)
        {
            var workingDay = entity.WorkingDay;
            return workingDay != null ? new EntityIdentifier(workingDay.GetType(), EntityManager.GetIdentifier(workingDay, context)) : null;
        }
        public override string GetCuid(WorkingDayTimeInterval entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override long GetLastRevisionId(WorkingDayTimeInterval entity, ExportContext context)
        {
            var workingDayTimeIntervalRevision = entity.GetLastRevision(context.NHibernateSession);

            // Returns -1 when GetLastRevision finds no revision for the interval.
            if (workingDayTimeIntervalRevision == null)
                return -1;

            return workingDayTimeIntervalRevision.WorkingDayTimeIntervalRevisionPointId;
        }
    }
}
