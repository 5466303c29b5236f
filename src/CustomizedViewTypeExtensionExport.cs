/*
 * Exports a CustomizedViewTypeExtension by routing every step through
 * context.IElementExportInstance, the exporter shared by elements. That exporter writes the common
 * attributes, file streams and nested elements, marks dependencies and children, and produces the
 * three identifiers. On top of this, the class writes two Guid attributes, ExtensionUuid and
 * CustomizedExtensionUuid. It also reads the latest revision point from the extension's own
 * revision history. Apart from those two fields and the revision lookup, an extension is exported
 * exactly as a plain element.
 */
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;


namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    // Erweitert die Basisklasse für den XMI-Export von CustomizedViewTypeExtension-Objekten.
    public class CustomizedViewTypeExtensionExport : EntityExportBase<CustomizedViewTypeExtension, ExportContext>
    {
        public override void WriteXmiValueAttributes(CustomizedViewTypeExtension entity, XmlWriter writer, ExportContext context)
        {
            // The common element attributes go out first. The extension Guids are appended to the
            // same open start tag afterwards.
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

            writer.WriteAttributeString("ExtensionUuid", XmlConvert.ToString(entity.ExtensionUuid));
            // Neither Guid is gated by ExportProperty, so both appear on every exported extension.
            writer.WriteAttributeString("CustomizedExtensionUuid", XmlConvert.ToString(entity.CustomizedExtensionUuid));
        }

#pragma warning disable S1172
        /// <summary>
        /// The S1172 unused-parameter warning is disabled for this forwarding override.
        /// </summary>
        public override void WriteXmiReferenceAttributes(CustomizedViewTypeExtension entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

#pragma warning restore S1172

        public override void WriteFileStreamReferences(CustomizedViewTypeExtension entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(CustomizedViewTypeExtension entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(CustomizedViewTypeExtension entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        public override void MarkDependencies(CustomizedViewTypeExtension entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // The extension contributes no parents or children beyond those the element exporter
            // marks.
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        public override void MarkChildren(CustomizedViewTypeExtension entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(CustomizedViewTypeExtension entity, ExportContext context)
        {
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(CustomizedViewTypeExtension entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(CustomizedViewTypeExtension entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        public override long GetLastRevisionId(CustomizedViewTypeExtension entity, ExportContext context)
        {
            // This lookup bypasses the element exporter and asks the NHibernate session for the
            // extension's newest revision. The result is -1 when there is none.
            CustomizedViewTypeExtensionRevision customizedViewTypeExtensionRevision = CustomizedViewTypeExtensionRevisionExtension.GetLastRevision(entity, context.NHibernateSession);

            if (customizedViewTypeExtensionRevision != null)
            {
                return customizedViewTypeExtensionRevision.CustomizedViewTypeExtensionRevisionPointId;
            }

            // RevisionId nicht gefunden
            return -1;
        }
    }
}
