/*
 * Exports a diagram region as a diagram element plus its position and size. The diagram-element
 * exporter on the context supplies the shared attributes, references, file streams, nested
 * elements, marking and identity strings. This class adds the X, Y, DX and DY value attributes
 * after the shared ones. The latest revision gives the region revision point id, and -1 is
 * returned when no revision exists.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class IAbstractDiagramRegionExport : EntityExportBase<IAbstractDiagramRegion, ExportContext>
    {
        public override void WriteXmiValueAttributes(IAbstractDiagramRegion entity, XmlWriter writer, ExportContext context)
        {
            // The shared attributes are written first, so the region's four geometry attributes
            // follow them on the same element.
            context.IDiagramElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // Each coordinate goes through XmlConvert, which gives culture-invariant XML Schema
            // text, so the decimal separator does not depend on the machine's locale.
            writer.WriteAttributeString("X", XmlConvert.ToString(entity.X));
            writer.WriteAttributeString("Y", XmlConvert.ToString(entity.Y));
            writer.WriteAttributeString("DX", XmlConvert.ToString(entity.DX));
            writer.WriteAttributeString("DY", XmlConvert.ToString(entity.DY));
        }
        public override void WriteXmiReferenceAttributes(IAbstractDiagramRegion entity, XmlWriter writer, ExportContext context)
        {
            context.IDiagramElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }
        public override void WriteFileStreamReferences(IAbstractDiagramRegion entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDiagramElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }
        public override void WriteFileStreams(IAbstractDiagramRegion entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDiagramElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }
        public override void WriteXmiObjectElements(IAbstractDiagramRegion entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDiagramElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }
        public override void MarkDependencies(IAbstractDiagramRegion entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Dependency and child marking are delegated unchanged, so a region is linked into the
            // export exactly like any other diagram element.
            context.IDiagramElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }
        public override void MarkChildren(IAbstractDiagramRegion entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IDiagramElementExportInstance.MarkChildren(entity, entityIdentifier, context);
        }
        public override string GetUuid(IAbstractDiagramRegion entity, ExportContext context)
        {
            // A region exports the same Uuid, Ouid and Cuid text that the diagram-element exporter
            // produces for it.
            return context.IDiagramElementExportInstance.GetUuid(entity, context);
        }
        public override string GetOuid(IAbstractDiagramRegion entity, ExportContext context)
        {
            return context.IDiagramElementExportInstance.GetOuid(entity, context);
        }
        public override string GetCuid(IAbstractDiagramRegion entity, ExportContext context)
        {
            return context.IDiagramElementExportInstance.GetCuid(entity, context);
        }
        public override long GetLastRevisionId(IAbstractDiagramRegion entity, ExportContext context)
        {
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                // The revision is typed per entity kind, so this reads the region revision point
                // id rather than a shared diagram-element one.
                return revision.IAbstractDiagramRegionRevisionPointId;
            }
            return -1;
        }
    }
}
