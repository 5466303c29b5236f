/*
 * Exports WorkingType entities to XMI as standalone entries that other exporters refer to by id,
 * such as the WorkingType reference written by the working day exporter. A type has no parents,
 * children, references or file streams, so only its value attributes and identity strings are
 * produced.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class WorkingTypeExport : EntityExportBase<WorkingType, ExportContext>
    {
        /// <summary>
        /// Name, Priority, Color, IsDefault and WorkingKind are always written, while Description
        /// is dropped when the context excludes it or it is null. Numbers and booleans go through
        /// XmlConvert, so they use XML's invariant formatting; for example, true becomes "true".
        /// </summary>
        public override void WriteXmiValueAttributes(WorkingType entity, XmlWriter writer, ExportContext context)
        {
            writer.WriteAttributeString("Name", entity.Name);
            writer.WriteAttributeString("Priority", XmlConvert.ToString(entity.Priority));
            if (ExportProperty("Description", context) && entity.Description != null)
            {
                writer.WriteAttributeString("Description", entity.Description);
            }
            writer.WriteAttributeString("Color", XmlConvert.ToString(entity.Color));
            writer.WriteAttributeString("IsDefault", XmlConvert.ToString(entity.IsDefault));
            writer.WriteAttributeString("WorkingKind", context.XmlEnumConvert.ToString(entity.WorkingKind));
        }

        public override void WriteXmiReferenceAttributes(WorkingType entity, XmlWriter writer, ExportContext context)
        {

        }

        public override void WriteFileStreamReferences(WorkingType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {

        }

        public override void WriteFileStreams(WorkingType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {

        }

        public override void WriteXmiObjectElements(WorkingType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {

        }

        /// <summary>
        /// Because a working type is only referenced, it enters an export when a working day marks
        /// it, not by marking anything itself.
        /// </summary>
        public override void MarkDependencies(WorkingType entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Nothing to mark
        }

        public override void MarkChildren(WorkingType entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Nothing to mark
        }
        public override string GetUuid(WorkingType entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }
        public override string GetOuid(WorkingType entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }
        public override string GetCuid(WorkingType entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override long GetLastRevisionId(WorkingType entity, ExportContext context)
        {
            var workingTypeRevision = entity.GetLastRevision(context.NHibernateSession);

            // When GetLastRevision finds no revision, -1 is returned in place of a revision point
            // id.
            if (workingTypeRevision == null)
                return -1;

            return workingTypeRevision.WorkingTypeRevisionPointId;
        }
    }
}
