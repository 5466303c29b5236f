/*
 * Exports a Document to XMI by layering its own data on top of the shared element exporter in
 * context.IElementExportInstance, which is called first in every step except the revision lookup.
 * Value attributes add data format, checksum and an optional template uid. Reference attributes
 * and MarkDependencies both cover the context element and the context stereotype, each under a
 * matching ExportReferenceEntity gate. Binary content takes two passes. WriteFileStreamReferences
 * writes a placeholder element with a fresh id and registers that id in
 * context.FileStreamInformation. WriteFileStreams later looks the id up by entity identifier and
 * writes the content under it.
 */
using System;
using System.IO;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class DocumentExport : EntityExportBase<Document, ExportContext>
    {
        public override void WriteXmiValueAttributes(Document entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
            writer.WriteAttributeString(RoleProperty.Document.DataFormat, entity.DataFormat);
            // DocumentTemplateUid is written only when the context allows this property and the
            // document has a value. A document without a template simply lacks the attribute.
            if (ExportProperty(RoleProperty.TemplateSpecificationData.DocumentTemplateUid, context))
            {
                if (entity.DocumentTemplateUid.HasValue)
                {
                    writer.WriteAttributeString(RoleProperty.TemplateSpecificationData.DocumentTemplateUid, XmlConvert.ToString(entity.DocumentTemplateUid.Value));
                }
            }
            writer.WriteAttributeString(RoleProperty.Document.Checksum, entity.Checksum);
        }

        public override void WriteXmiReferenceAttributes(Document entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

            // Each reference gate and null check below matches the lookup MarkDependencies uses
            // for the same role. Keep them aligned so the ids written here belong to entities that
            // are also marked.
            if (ExportReferenceEntity(entity, RoleProperty.Document.ContextElement, context))
            {
                if (entity.ContextElement != null)
                {
                    writer.WriteAttributeString(RoleProperty.Document.ContextElement, context.IElementExportInstance.GetXmiId(entity.ContextElement, context));
                }
            }

            if (ExportReferenceEntity(entity, RoleProperty.Document.ContextStereoType, context))
            {
                if (entity.ContextStereoType != null)
                {
                    writer.WriteAttributeString(RoleProperty.Document.ContextStereoType, context.IStereoTypeExportInstance.GetXmiId(entity.ContextStereoType, context));
                }
            }
        }

        public override void WriteFileStreamReferences(Document entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
            // A new GUID is taken on every call, so the id ties this placeholder only to the
            // registration made in this same call; it is not derived from the document.
            var contentFileStreamIdentifier = Guid.NewGuid().ToString();
            writer.WriteStartElement(RoleProperty.Document.Content);
            writer.WriteAttributeString("Id", contentFileStreamIdentifier);
            // Only existing content is registered. Without a stream, the placeholder gets nil set
            // to "true" and no FileStream entry is recorded for this entity.
            if (entity.ExistContentFileStream())
            {
                context.FileStreamInformation.AddFileStream(contentFileStreamIdentifier, entityIdentifier, RoleProperty.Document.Content);
            }
            else
            {
                writer.WriteAttributeString("nil", XmlConvert.ToString(true));
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Relies on WriteFileStreamReferences having already registered this entity's content id.
        /// The lookup uses the entity identifier alone, so the FileStream element reuses the id
        /// that was written on the Content placeholder.
        /// </summary>
        public override void WriteFileStreams(Document entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
            writer.WriteStartElement("FileStream");
            writer.WriteAttributeString("Id", context.FileStreamInformation.GetFileStreamContent(entityIdentifier).FileStreamIdentifier);
            // The content stream is opened read-only, and the using block disposes it even if
            // writing it out as Base64 throws.
            using (var stream = entity.GetContentFileStream(FileAccess.Read))
            {
                writer.WriteStreamAsBase64(stream);
            }
            writer.WriteEndElement();
        }

        public override void WriteXmiObjectElements(Document entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        public override void MarkDependencies(Document entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
            // Each associated entity is marked through the exporter chosen by its runtime type. A
            // null identifier means the reference was gated out or is unset, and it is skipped.
            var associatedContextElement = GetAssociatedContextElementIdentifier(entity, context);
            if (associatedContextElement != null)
            {
                context.GetExporterInstance(associatedContextElement.Type).MarkForExport(associatedContextElement, context);
            }
            var associatedContextStereoType = GetAssociatedContextStereoTypeIdentifier(entity, context);
            if (associatedContextStereoType != null)
            {
                context.GetExporterInstance(associatedContextStereoType.Type).MarkForExport(associatedContextStereoType, context);
            }
        }

        public override void MarkChildren(Document entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(Document entity, ExportContext context)
        {
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(Document entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Returns null when ExportReferenceEntity excludes ContextElement or the document has
        /// none. Otherwise it identifies the element by its runtime type and its EntityManager id
        /// for this context.
        /// </summary>
        EntityIdentifier GetAssociatedContextElementIdentifier(Document entity, ExportContext context)
        {
            if (ExportReferenceEntity(entity, RoleProperty.Document.ContextElement, context))
            {
                var contextElement = entity.ContextElement;

                if (contextElement != null)
                {
                    return new EntityIdentifier(contextElement.GetType(), EntityManager.GetIdentifier(contextElement, context));
                }
            }

            return null;
        }

        public override string GetCuid(Document entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// The last revision comes from the context's NHibernate session, and -1L stands for no
        /// revision found.
        /// </summary>
        public override long GetLastRevisionId(Document entity, ExportContext context)
        {
            var documentRevision = entity.GetLastRevision(context.NHibernateSession);
            if (documentRevision != null)
            {
                return documentRevision.DocumentRevisionPointId;
            }

            return -1L;
        }

        /// <summary>
        /// Applies the same gate-then-null pattern as GetAssociatedContextElementIdentifier, here
        /// to ContextStereoType.
        /// </summary>
        EntityIdentifier GetAssociatedContextStereoTypeIdentifier(Document entity, ExportContext context)
        {
            if (ExportReferenceEntity(entity, RoleProperty.Document.ContextStereoType, context))
            {
                var type = entity.ContextStereoType;

                if (type != null)
                {
                    return new EntityIdentifier(type.GetType(), EntityManager.GetIdentifier(type, context));
                }
            }

            return null;
        }
    }
}
