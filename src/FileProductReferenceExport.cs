/*
 * Exports FileProductReference entities to XMI. Every writing, dependency-marking and id call is
 * forwarded to the context's IElement exporter, so the entity is written as a generic element.
 * Only GetLastRevisionId is specific to this type: it reads the entity's last revision through the
 * context's NHibernate session.
 */
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;


namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    // FileProductReferenceExport
    public class FileProductReferenceExport : EntityExportBase<FileProductReference, ExportContext>
    {
        /// <summary>
        /// This class writes no attribute, reference or child specific to FileProductReference; the
        /// output comes entirely from the IElement exporter.
        /// </summary>
        public override void WriteXmiValueAttributes(FileProductReference entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
        }

        public override void WriteXmiReferenceAttributes(FileProductReference entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        public override void WriteFileStreamReferences(FileProductReference entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(FileProductReference entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(FileProductReference entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        public override void MarkDependencies(FileProductReference entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        public override void MarkChildren(FileProductReference entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(FileProductReference entity, ExportContext context)
        {
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(FileProductReference entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(FileProductReference entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        public override long GetLastRevisionId(FileProductReference entity, ExportContext context)
        {
            // GetLastRevision queries the latest FileProductReferenceRevision through the
            // context's NHibernate session.
            FileProductReferenceRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                // Returns the revision point id, not an id of the revision row itself.
                return revision.FileProductReferenceRevisionPointId;
            }

            // -1 signals that the entity has no revision.
            return -1;
        }
    }
}
