/*
 * Exports WorkingDay entities to XMI in two phases. First the Mark methods walk the entity graph
 * and register what must be exported. Then the Write methods emit attributes and nested elements.
 * MarkDependencies pulls in the owning user and project as parents, plus the referenced working
 * type. MarkChildren pulls in the time intervals and records them under this day, so
 * WriteXmiObjectElements can later nest them. Identity strings and the last revision point come
 * from the entity's own ids and revision history.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class WorkingDayExport : EntityExportBase<WorkingDay, ExportContext>
    {
        /// <summary>
        /// Dates are written with Utc serialization mode, so local DateTime values are converted to
        /// UTC and serialized with a Z suffix. Description is left out when the context excludes
        /// that property or when it is null. The remaining attributes are always written.
        /// </summary>
        public override void WriteXmiValueAttributes(WorkingDay entity, XmlWriter writer, ExportContext context)
        {
            writer.WriteAttributeString("StartDate", XmlConvert.ToString(entity.StartDate, XmlDateTimeSerializationMode.Utc));
            if (ExportProperty("Description", context) && entity.Description != null)
            {
                writer.WriteAttributeString("Description", entity.Description);
            }
            writer.WriteAttributeString("WorkingKind", context.XmlEnumConvert.ToString(entity.WorkingKind));
            writer.WriteAttributeString("EndDate", XmlConvert.ToString(entity.EndDate, XmlDateTimeSerializationMode.Utc));
            writer.WriteAttributeString("IsHolidayICalImport", XmlConvert.ToString(entity.IsHolidayICalImport));
        }

        /// <summary>
        /// Emits the working type as an XMI id reference rather than inline data.
        /// GetAssociatedWorkingTypeIdentifier uses the same ExportReferenceEntity gate, so
        /// MarkDependencies marks that type and the referenced id has an exported target.
        /// </summary>
        public override void WriteXmiReferenceAttributes(WorkingDay entity, XmlWriter writer, ExportContext context)
        {
            if (ExportReferenceEntity(entity, "WorkingType", context) && entity.WorkingType != null)
            {
                writer.WriteAttributeString("WorkingType", context.WorkingTypeExportInstance.GetXmiId(entity.WorkingType, context));
            }
        }

        public override void WriteFileStreamReferences(WorkingDay entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {

        }

        public override void WriteFileStreams(WorkingDay entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {

        }

        public override void WriteXmiObjectElements(WorkingDay entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // Only children recorded for this identifier and the WorkingDayTimeIntervals relation,
            // as MarkChildren does through AddMarkedChildEntity, are written here. Each is written
            // by the exporter for its runtime type, so intervals that were ignored or never marked
            // produce no nested element.
            foreach (var id in GetMarkedChildrenIdentifiers(entityIdentifier, "WorkingDayTimeIntervals", context))
            {
                context.GetExporterInstance(id.Type).Write(id, "WorkingDayTimeIntervals", writer, context);
            }
        }

        /// <summary>
        /// A day may have both a user and a project. Each one that is present is marked and gets
        /// this day recorded as a WorkingDays child, and HasParent becomes true if either exists.
        /// The working type is only marked and is not treated as a parent.
        /// </summary>
        public override void MarkDependencies(WorkingDay entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Marking for export is needed or else the parent entities won't be exported if no other entity keeps a reference to such parents

            var parentUserIdentifier = GetParentUserIdentifier(entity, context);
            if (parentUserIdentifier != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentUserIdentifier.Type).MarkForExport(parentUserIdentifier, context);
                this.AddMarkedChildEntity(parentUserIdentifier, "WorkingDays", entityIdentifier, context);
            }

            var project = GetParentProjectIdentifier(entity, context);
            if (project != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(project.Type).MarkForExport(project, context);
                this.AddMarkedChildEntity(project, "WorkingDays", entityIdentifier, context);
            }

            var activityType = GetAssociatedWorkingTypeIdentifier(entity, context);
            if (activityType != null)
            {
                context.GetExporterInstance(activityType.Type).MarkForExport(activityType, context);
            }
        }

        public override void MarkChildren(WorkingDay entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // MarkForExportWithChildren is used so that each interval's own children are marked
            // too. Recording the pair under this day is what WriteXmiObjectElements later reads
            // back.
            foreach (var childId in GetChildWorkingDayTimeIntervalsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childId.Type).MarkForExportWithChildren(childId, context);
                this.AddMarkedChildEntity(entityIdentifier, "WorkingDayTimeIntervals", childId, context);
            }
        }
        public override string GetUuid(WorkingDay entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }
        private IEnumerable<EntityIdentifier> GetChildWorkingDayTimeIntervalsIdentifiers(WorkingDay entity, ExportContext context)
        {
            // If the context excludes this relation, an empty sequence is returned, so
            // MarkChildren marks nothing and the day is exported without intervals.
            if (!ExportChildEntities(entity, "WorkingDayTimeIntervals", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }
            var result = new List<EntityIdentifier>();
            foreach (var element in entity.WorkingDayTimeIntervals.Where(childEntityInstance => true))
            {
                // Single intervals can be excluded by id under the qualified name
                // WorkingDay.WorkingDayTimeIntervals. An ignored interval is skipped while its
                // siblings are still collected.
                if (context.IgnoreChildByExport("WorkingDay.WorkingDayTimeIntervals", element.Id))
                {
                    continue;
                }
                var id = new EntityIdentifier(element.GetType(), EntityManager.GetIdentifier(element, context));
                result.Add(id);
            }
            return result;
        }
        public override string GetOuid(WorkingDay entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }
        
        private EntityIdentifier GetAssociatedWorkingTypeIdentifier(WorkingDay entity, ExportContext context)
        {
            // Returns null when the reference is not exported, which MarkDependencies treats the
            // same as a day with no working type.
            if (!ExportReferenceEntity(entity, "WorkingType", context))
            {
                return null;
            }
            var associatedWorkingType = entity.WorkingType;
            return associatedWorkingType != null ? new EntityIdentifier(associatedWorkingType.GetType(), EntityManager.GetIdentifier(associatedWorkingType, context)) : null;
        }
        
        public override string GetCuid(WorkingDay entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        private static EntityIdentifier GetParentUserIdentifier(WorkingDay entity, ExportContext context)
        {
            var user = entity.User;
            return user != null ? new EntityIdentifier(user.GetType(), EntityManager.GetIdentifier(user, context)) : null;
        }

        public override long GetLastRevisionId(WorkingDay entity, ExportContext context)
        {
            var workingDayRevision = entity.GetLastRevision(context.NHibernateSession);

            // A day with no stored revision reports -1 instead of a revision point id.
            if (workingDayRevision == null)
                return -1;

            return workingDayRevision.WorkingDayRevisionPointId;
        }
        private static EntityIdentifier GetParentProjectIdentifier(WorkingDay entity, ExportContext context)
        {
            var project = entity.Project;
            return project != null ? new EntityIdentifier(project.GetType(), EntityManager.GetIdentifier(project, context)) : null;
        }
    }
}
