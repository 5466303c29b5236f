/*
 * Exports a diagram lane by handing every step to the diagram-element exporter on the context and
 * adding only the lane's own value attributes. WriteXmiValueAttributes writes the shared
 * diagram-element attributes first and then appends Orientation, Start and Width, so the lane
 * attributes follow the inherited ones. References, file streams, nested elements, dependency and
 * child marking, and the three identity strings are all taken unchanged from the diagram-element
 * exporter. Only the revision lookup is lane-specific: it reads the lane revision point id from
 * the latest revision, or returns -1 when there is none.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class IAbstractDiagramLaneExport : EntityExportBase<IAbstractDiagramLane, ExportContext>
    {
        public override void WriteXmiValueAttributes(IAbstractDiagramLane entity, XmlWriter writer, ExportContext context)
        {
            context.IDiagramElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // The enum is turned into text through the context's XmlEnumConvert, because
            // XmlConvert has no overload for enum values.
            writer.WriteAttributeString("Orientation", context.XmlEnumConvert.ToString(entity.Orientation));
            // XmlConvert writes numbers in culture-invariant XML Schema form, so the text does not
            // depend on the exporting machine's locale.
            writer.WriteAttributeString("Start", XmlConvert.ToString(entity.Start));
            writer.WriteAttributeString("Width", XmlConvert.ToString(entity.Width));
        }
        public override void WriteXmiReferenceAttributes(IAbstractDiagramLane entity, XmlWriter writer, ExportContext context)
        {
            context.IDiagramElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }
        public override void WriteFileStreamReferences(IAbstractDiagramLane entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDiagramElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }
        public override void WriteFileStreams(IAbstractDiagramLane entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDiagramElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }
        public override void WriteXmiObjectElements(IAbstractDiagramLane entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDiagramElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }
        public override void MarkDependencies(IAbstractDiagramLane entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Marking is delegated as a whole, so a lane gets the same parent and dependency links
            // as any other diagram element.
            context.IDiagramElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }
        public override void MarkChildren(IAbstractDiagramLane entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IDiagramElementExportInstance.MarkChildren(entity, entityIdentifier, context);
        }
        public override string GetUuid(IAbstractDiagramLane entity, ExportContext context)
        {
            return context.IDiagramElementExportInstance.GetUuid(entity, context);
        }
        public override string GetOuid(IAbstractDiagramLane entity, ExportContext context)
        {
            return context.IDiagramElementExportInstance.GetOuid(entity, context);
        }
        public override string GetCuid(IAbstractDiagramLane entity, ExportContext context)
        {
            return context.IDiagramElementExportInstance.GetCuid(entity, context);
        }
        public override long GetLastRevisionId(IAbstractDiagramLane entity, ExportContext context)
        {
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                // The revision is typed per entity kind, so the lane reads its own revision point
                // id rather than a shared diagram-element one.
                return revision.IAbstractDiagramLaneRevisionPointId;
            }
            return -1;
        }
    }
}
