/*
 * Exports a DirectoryProductReference to XMI by handing almost every step to the shared element
 * exporter held in the export context, adding only the link to its referenced directory product.
 * WriteXmiReferenceAttributes writes that link as an XMI id, and MarkDependencies turns the same
 * link into an entity identifier so the referenced product's own exporter is asked to mark it for
 * export. Identity values come from the element exporter, while the last revision id is read
 * through the context's NHibernate session.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class DirectoryProductReferenceExport : EntityExportBase<DirectoryProductReference, ExportContext>
    {
        // ------------------------------------------------------------------------------------------
        // Public Methods
        // ------------------------------------------------------------------------------------------

        public override void WriteXmiValueAttributes(DirectoryProductReference entity, XmlWriter writer,
            ExportContext context)
        {
            // Value attributes come entirely from the shared element exporter; the reference adds
            // no value attributes of its own.
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
        }

        public override void WriteXmiReferenceAttributes(DirectoryProductReference entity, XmlWriter writer,
            ExportContext context)
        {
            // The element's own reference attributes are written first, so the directory product
            // link follows them on the same element.
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

            // The referenced product is written as the XMI id its exporter assigns, not as inline
            // content; MarkDependencies marks that same product so it is exported too.
            writer.WriteAttributeString("ReferencedDirectoryProduct",
                context.DirectoryProductExportInstance.GetXmiId(entity.ReferencedDirectoryProduct, context));
        }

        public override void WriteFileStreamReferences(DirectoryProductReference entity,
            EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(DirectoryProductReference entity, EntityIdentifier entityIdentifier,
            XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(DirectoryProductReference entity,
            EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        public override void MarkDependencies(DirectoryProductReference entity, EntityIdentifier entityIdentifier,
            ExportContext context)
        {
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

            // Null when no product is referenced, in which case only the element's own
            // dependencies are marked.
            var associatedReferencedDirectoryProductIdentifier =
                GetAssociatedReferencedDirectoryProductIdentifier(entity, context);

            // The exporter is looked up by the identifier's runtime type, so a subclass of
            // directory product is handled by the exporter registered for that subclass.
            if (associatedReferencedDirectoryProductIdentifier != null)
                context.GetExporterInstance(associatedReferencedDirectoryProductIdentifier.Type).MarkForExport(
                    associatedReferencedDirectoryProductIdentifier, context);
        }

        public override void MarkChildren(DirectoryProductReference entity, EntityIdentifier entityIdentifier,
            ExportContext context)
        {
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(DirectoryProductReference entity, ExportContext context)
        {
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        private EntityIdentifier GetAssociatedReferencedDirectoryProductIdentifier(DirectoryProductReference entity,
            ExportContext context)
        {
            // GetType gives the runtime type, which later selects the exporter in
            // MarkDependencies, and the id comes from EntityManager for this context.
            var referencedEntity = entity.ReferencedDirectoryProduct;

            return referencedEntity != null
                ? new EntityIdentifier(referencedEntity.GetType(),
                    EntityManager.GetIdentifier(referencedEntity, context))
                : null;
        }

        public override string GetOuid(DirectoryProductReference entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(DirectoryProductReference entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        public override long GetLastRevisionId(DirectoryProductReference entity, ExportContext context)
        {
            // The revision is loaded through the context's NHibernate session; -1 stands for a
            // reference with no recorded revision.
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);

            if (lastRevision != null)
            {
                return lastRevision.DirectoryProductReferenceRevisionPointId;
            }

            return -1;
        }
    }
}
