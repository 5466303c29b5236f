/*
 * Writes KeyPerformanceIndicator entities as XMI. It emits seventeen value attributes formatted
 * with XmlConvert, and one Activity reference attribute holding the activity's XMI id. During the
 * dependency pass, MarkDependencies marks the referenced activity for export, so the reference
 * attribute written later points at an exported element. Both the marking and the attribute are
 * gated by ExportReferenceEntity with the same "Activity" name, and both skip a null activity. No
 * file streams, object elements or children are written.
 */
using System;
using System.Xml;
using NHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using NHibernate.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class KeyPerformanceIndicatorExport : EntityExportBase<KeyPerformanceIndicator, ExportContext>
    {
        /// <summary>
        /// Attribute names are fixed, and an importer reading these values must use the same names.
        /// XmlConvert formats numbers independently of the current culture. Date is serialized in
        /// UTC mode, so its output is in UTC.
        /// </summary>
        public override void WriteXmiValueAttributes(KeyPerformanceIndicator entity, XmlWriter writer, ExportContext context)
        {
            writer.WriteAttributeString("PlannedValue", XmlConvert.ToString(entity.PlannedValue));
            writer.WriteAttributeString("EarnedValue", XmlConvert.ToString(entity.EarnedValue));
            writer.WriteAttributeString("StoriesCompletedWorkload", XmlConvert.ToString(entity.StoriesCompletedWorkload));
            writer.WriteAttributeString("ScheduledPerformanceIndex", XmlConvert.ToString(entity.ScheduledPerformanceIndex));
            writer.WriteAttributeString("Date", XmlConvert.ToString(entity.Date, XmlDateTimeSerializationMode.Utc));
            writer.WriteAttributeString("EstimatedCompletion", XmlConvert.ToString(entity.EstimatedCompletion));
            writer.WriteAttributeString("EstimateAtComplete", XmlConvert.ToString(entity.EstimateAtComplete));
            writer.WriteAttributeString("WorkloadPerformanceIndex", XmlConvert.ToString(entity.WorkloadPerformanceIndex));
            writer.WriteAttributeString("ActualWorkload", XmlConvert.ToString(entity.ActualWorkload));
            writer.WriteAttributeString("StoriesPlannedWorkload", XmlConvert.ToString(entity.StoriesPlannedWorkload));
            writer.WriteAttributeString("PlannedValueCosts", XmlConvert.ToString(entity.PlannedValueCosts));
            writer.WriteAttributeString("EarnedValueCosts", XmlConvert.ToString(entity.EarnedValueCosts));
            writer.WriteAttributeString("ScheduledPerformanceIndexCosts", XmlConvert.ToString(entity.ScheduledPerformanceIndexCosts));
            writer.WriteAttributeString("EstimatedCompletionCosts", XmlConvert.ToString(entity.EstimatedCompletionCosts));
            writer.WriteAttributeString("EstimateAtCompleteCosts", XmlConvert.ToString(entity.EstimateAtCompleteCosts));
            writer.WriteAttributeString("ActualCosts", XmlConvert.ToString(entity.ActualCosts));
            writer.WriteAttributeString("CostsPerformanceIndex", XmlConvert.ToString(entity.CostsPerformanceIndex));
        }


        
        /// <summary>
        /// The attribute is omitted when ExportReferenceEntity refuses "Activity" or when no
        /// activity is set. The value is the XMI id produced by the activity exporter.
        /// </summary>
        public override void WriteXmiReferenceAttributes(KeyPerformanceIndicator entity, XmlWriter writer, ExportContext context)
        {
            if (ExportReferenceEntity(entity, "Activity", context))
                if (entity.Activity != null)
                    writer.WriteAttributeString("Activity", context.ActivityExportInstance.GetXmiId(entity.Activity, context));
        

        }
        

        public override void WriteFileStreamReferences(KeyPerformanceIndicator entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            
        }

        public override void WriteFileStreams(KeyPerformanceIndicator entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {

        }


        public override void WriteXmiObjectElements(KeyPerformanceIndicator entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            
        }


        #region Dependency marks

        /// <summary>
        /// Marks the activity through the exporter registered for the identifier's type, which is
        /// the activity's runtime type, so it gets exported alongside the indicator.
        /// </summary>
        public override void MarkDependencies(KeyPerformanceIndicator entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            EntityIdentifier associatedActivityId = GetAssociatedActivityIdentifier(entity, context);
            if (associatedActivityId != null)
            {
                var entityExporter = context.GetExporterInstance(associatedActivityId.Type);
                entityExporter.MarkForExport(associatedActivityId, context);
            }
            
        }


        /// <summary>
        /// The indicator owns no child entities, so there is nothing to mark.
        /// </summary>
        public override void MarkChildren(KeyPerformanceIndicator entity, EntityIdentifier entityIdentifier, ExportContext context)
        {

        }


        #endregion

        #region GetXmlRelated


        public override string GetUuid(KeyPerformanceIndicator entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }


        /// <summary>
        /// Uses the same gate as WriteXmiReferenceAttributes, so an activity is marked exactly when
        /// its reference would be written. Returns null when the gate is closed or no activity is
        /// set.
        /// </summary>
        private EntityIdentifier GetAssociatedActivityIdentifier(KeyPerformanceIndicator entity, ExportContext context)
        {
            if (ExportReferenceEntity(entity, "Activity", context))
            { 
                var relatedEntity = entity.Activity;
                // The identifier uses the runtime type and the id that EntityManager returns for
                // the related entity in this context.
                if ( entity.Activity != null)
                    return new EntityIdentifier(relatedEntity.GetType(), EntityManager.GetIdentifier(relatedEntity, context));
            }
            return null;
        }

        public override string GetOuid(KeyPerformanceIndicator entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(KeyPerformanceIndicator entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }


        /// <summary>
        /// Returns the revision point id of the latest revision, or -1 when the indicator has no
        /// revision.
        /// </summary>
        public override long GetLastRevisionId(KeyPerformanceIndicator entity, ExportContext context)
        {
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null) return revision.KeyPerformanceIndicatorRevisionPointId;
            return -1;
        }


        #endregion
    }
}
