/*
 * Exports a DocumentTemplate to XMI on top of the shared element exporter in
 * context.IElementExportInstance, following the same layout as the Document exporter but with
 * template fields. Value attributes add data format, template kind and checksum. The single
 * reference is the context stereotype, which is written as an XMI id and marked for export under
 * the same ExportReferenceEntity gate. The template body goes through two passes.
 * WriteFileStreamReferences writes a TemplateContent placeholder with a fresh id and registers it
 * in context.FileStreamInformation. WriteFileStreams then writes the content under that registered
 * id.
 */
using System;
using System.IO;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class DocumentTemplateExport : EntityExportBase<DocumentTemplate, ExportContext>
    {
        public override void WriteXmiValueAttributes(DocumentTemplate entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
            writer.WriteAttributeString(RoleProperty.DocumentTemplate.DataFormat, entity.DataFormat);
            // TemplateKind goes through the context's XmlEnumConvert rather than the enum's own
            // ToString, so the attribute text takes whatever form that converter defines.
            writer.WriteAttributeString(RoleProperty.DocumentTemplate.TemplateKind, context.XmlEnumConvert.ToString(entity.TemplateKind));
            writer.WriteAttributeString(RoleProperty.DocumentTemplate.Checksum, entity.Checksum);
        }

        public override void WriteXmiReferenceAttributes(DocumentTemplate entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

            // The gate and null check match GetAssociatedContextStereoTypeIdentifier, so the
            // stereotype id written here is the one MarkDependencies marks for export.
            if (ExportReferenceEntity(entity, RoleProperty.DocumentTemplate.ContextStereoType, context))
            {
                if (entity.ContextStereoType != null)
                {
                    writer.WriteAttributeString(RoleProperty.DocumentTemplate.ContextStereoType, context.IStereoTypeExportInstance.GetXmiId(entity.ContextStereoType, context));
                }
            }
        }

        public override void WriteFileStreamReferences(DocumentTemplate entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
            // A fresh GUID is drawn on every call and linked to this entity only through the
            // registration below.
            var contentFileStreamIdentifier = Guid.NewGuid().ToString();
            writer.WriteStartElement(RoleProperty.DocumentTemplate.TemplateContent);
            writer.WriteAttributeString("Id", contentFileStreamIdentifier);
            // With no template content, the element carries nil="true" and nothing is registered,
            // so no FileStream entry is linked to this entity's content.
            if (entity.ExistTemplateContentFileStream())
            {
                context.FileStreamInformation.AddFileStream(contentFileStreamIdentifier, entityIdentifier, RoleProperty.DocumentTemplate.TemplateContent);
            }
            else
            {
                writer.WriteAttributeString("nil", XmlConvert.ToString(true));
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Must run after WriteFileStreamReferences. The id is fetched from FileStreamInformation
        /// by entity identifier and matches the one written on the TemplateContent placeholder.
        /// </summary>
        public override void WriteFileStreams(DocumentTemplate entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
            writer.WriteStartElement("FileStream");
            writer.WriteAttributeString("Id", context.FileStreamInformation.GetFileStreamContent(entityIdentifier).FileStreamIdentifier);
            // The stream is opened read-only and disposed by the using block, even when writing
            // the Base64 content throws.
            using (var stream = entity.GetTemplateContentFileStream(FileAccess.Read))
            {
                writer.WriteStreamAsBase64(stream);
            }
            writer.WriteEndElement();
        }

        public override void WriteXmiObjectElements(DocumentTemplate entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        public override void MarkDependencies(DocumentTemplate entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
            // A null identifier means ContextStereoType was gated out or is unset, so nothing
            // beyond the shared element dependencies is marked.
            var associatedContextStereoType = GetAssociatedContextStereoTypeIdentifier(entity, context);
            if (associatedContextStereoType != null)
            {
                context.GetExporterInstance(associatedContextStereoType.Type).MarkForExport(associatedContextStereoType, context);
            }
        }

        public override void MarkChildren(DocumentTemplate entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(DocumentTemplate entity, ExportContext context)
        {
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(DocumentTemplate entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Returns the stereotype's identifier, built from its runtime type and EntityManager id,
        /// or null when the reference is excluded or unset.
        /// </summary>
        EntityIdentifier GetAssociatedContextStereoTypeIdentifier(DocumentTemplate entity, ExportContext context)
        {
            if (ExportReferenceEntity(entity, RoleProperty.DocumentTemplate.ContextStereoType, context))
            {
                var type = entity.ContextStereoType;

                if (type != null)
                {
                    return new EntityIdentifier(type.GetType(), EntityManager.GetIdentifier(type, context));
                }
            }

            return null;
        }

        public override string GetCuid(DocumentTemplate entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Falls back to -1L when the session returns no revision.
        /// </summary>
        public override long GetLastRevisionId(DocumentTemplate entity, ExportContext context)
        {
            var documentTemplateRevision = entity.GetLastRevision(context.NHibernateSession);

            if (documentTemplateRevision != null)
            {
                return documentTemplateRevision.DocumentTemplateRevisionPointId;
            }

            return -1L;
        }
    }
}
