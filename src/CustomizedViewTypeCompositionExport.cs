/*
 * Exports a CustomizedViewTypeComposition by passing nearly every step to the shared element
 * exporter held in context.IElementExportInstance. That exporter writes the common value and
 * reference attributes, file streams and nested elements, does the dependency and child marking,
 * and supplies the Uuid, Ouid and Cuid. This class adds only two Guid value attributes, written
 * after the shared ones, and looks up its own last revision. As a result, a composition is treated
 * as a plain element for everything except these two fields and its revision history.
 */
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;


namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    // Erweitert die Basisklasse für den XMI-Export von CustomizedViewTypeComposition-Objekten.
    public class CustomizedViewTypeCompositionExport : EntityExportBase<CustomizedViewTypeComposition, ExportContext>
    {
        public override void WriteXmiValueAttributes(CustomizedViewTypeComposition entity, XmlWriter writer, ExportContext context)
        {
            // The shared element attributes are written first. The two Guids then join the same
            // start tag, so this method has to run while that tag is still open.
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

            writer.WriteAttributeString("CompositionUuid", XmlConvert.ToString(entity.CompositionUuid));
            // Both Guids are always written, in hyphenated text form, and have no export gate.
            writer.WriteAttributeString("CustomizedCompositionUuid", XmlConvert.ToString(entity.CustomizedCompositionUuid));
        }

#pragma warning disable S1172
        public override void WriteXmiReferenceAttributes(CustomizedViewTypeComposition entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

#pragma warning restore S1172

        public override void WriteFileStreamReferences(CustomizedViewTypeComposition entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(CustomizedViewTypeComposition entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(CustomizedViewTypeComposition entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        public override void MarkDependencies(CustomizedViewTypeComposition entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Marking is left entirely to the element exporter, so this type adds no parent or
            // children of its own.
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        public override void MarkChildren(CustomizedViewTypeComposition entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(CustomizedViewTypeComposition entity, ExportContext context)
        {
            // The identifiers come from the element exporter, so a composition gets the same Uuid,
            // Ouid and Cuid text as any other element.
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(CustomizedViewTypeComposition entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(CustomizedViewTypeComposition entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        public override long GetLastRevisionId(CustomizedViewTypeComposition entity, ExportContext context)
        {
            // The revision lookup is the one step not delegated. It queries the composition's own
            // revision history through the NHibernate session and returns its revision point id,
            // or -1 when no revision exists.
            CustomizedViewTypeCompositionRevision customizedViewTypeCompositionRevision = CustomizedViewTypeCompositionRevisionExtension.GetLastRevision(entity, context.NHibernateSession);

            if (customizedViewTypeCompositionRevision != null)
            {
                return customizedViewTypeCompositionRevision.CustomizedViewTypeCompositionRevisionPointId;
            }

            // RevisionId nicht gefunden
            return -1;
        }
    }
}
