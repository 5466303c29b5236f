/*
 * Exports ModelActivityPartition entities as a specialised activity group. Every shared step goes
 * to context.AbstractModelActivityGroupExportInstance, and this class adds only the partition's
 * own attributes. If that instance is an AbstractModelActivityGroupExport, each call is passed on
 * once more to the generic element exporter, so partitions are identified, marked and linked like
 * any element. The revision lookup stays local because it needs the partition revision type.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ModelActivityPartitionExport : EntityExportBase<ModelActivityPartition, ExportContext>
    {
        public override void WriteXmiValueAttributes(ModelActivityPartition entity, XmlWriter writer, ExportContext context)
        {
            // Group attributes are written first, then the partition's two flags, which are always
            // present. XmlConvert renders booleans as "true" or "false", so IsDimension set to
            // true becomes IsDimension="true".
            context.AbstractModelActivityGroupExportInstance.WriteXmiValueAttributes(entity, writer, context);

            writer.WriteAttributeString("IsDimension", XmlConvert.ToString(entity.IsDimension));
            writer.WriteAttributeString("IsExternal", XmlConvert.ToString(entity.IsExternal));

            // Note is optional. It is written only when ExportProperty allows it and the value is
            // non-null, so a partition without a note has no Note attribute at all.
            if (ExportProperty("Note", context) && (entity.Note != null))
            {
                writer.WriteAttributeString("Note", entity.Note);
            }
        }

        public override void WriteXmiReferenceAttributes(ModelActivityPartition entity, XmlWriter writer, ExportContext context)
        {
            context.AbstractModelActivityGroupExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        public override void WriteFileStreamReferences(ModelActivityPartition entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.AbstractModelActivityGroupExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(ModelActivityPartition entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.AbstractModelActivityGroupExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(ModelActivityPartition entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.AbstractModelActivityGroupExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// No extra references are marked here; a partition's dependencies come entirely from the
        /// group exporter.
        /// </summary>
        public override void MarkDependencies(ModelActivityPartition entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.AbstractModelActivityGroupExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        public override void MarkChildren(ModelActivityPartition entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.AbstractModelActivityGroupExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(ModelActivityPartition entity, ExportContext context)
        {
            return context.AbstractModelActivityGroupExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(ModelActivityPartition entity, ExportContext context)
        {
            return context.AbstractModelActivityGroupExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(ModelActivityPartition entity, ExportContext context)
        {
            return context.AbstractModelActivityGroupExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Uses the partition's own revision record, not the group's, and returns -1 when the
        /// session finds none.
        /// </summary>
        public override long GetLastRevisionId(ModelActivityPartition entity, ExportContext context)
        {
            ModelActivityPartitionRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.ModelActivityPartitionRevisionPointId;
            }

            return -1;
        }
    }
}
