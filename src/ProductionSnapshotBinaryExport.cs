
/*
 * Exports a production snapshot binary entity to XML. Its content is only four optional binary
 * streams, a link to its owning snapshot and three GUID identifiers. WriteFileStreamReferences
 * writes one placeholder element per stream and registers each stream that exists with the
 * context's file-stream information. WriteFileStreams then writes the Base64 payloads for those
 * streams. MarkDependencies pulls the owning snapshot into the export and records this entity as
 * its child. Value attributes, reference attributes and child elements produce no output.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.IO;
    using System.Xml;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    /// <summary>
    /// The type arguments bind the generic export base to this entity type and to ExportContext, so
    /// every override receives a typed entity and context.
    /// </summary>
    public class ProductionSnapshotBinaryExport : EntityExportBase<ProductionSnapshotBinary, ExportContext>
    {
        /// <summary>
        /// Writes nothing, because the entity has no plain value attributes to export.
        /// </summary>
        public override void WriteXmiValueAttributes(ProductionSnapshotBinary entity, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteXmiReferenceAttributes(ProductionSnapshotBinary entity, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes ProductImage, WixClientOutput, WixServerOutput and WixWebClientOutput in that
        /// fixed order. Each element gets a newly generated GUID as its Id, whether or not the
        /// stream exists.
        /// </summary>
        public override void WriteFileStreamReferences(ProductionSnapshotBinary entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            string fileStreamReferenceId;

            // A fresh GUID per element means the Ids differ between two exports of the same
            // entity. The Id is what ties the element to the registered stream.
            fileStreamReferenceId = Guid.NewGuid().ToString();
            writer.WriteStartElement("ProductImage");
            writer.WriteAttributeString("Id", fileStreamReferenceId);
            // Only an existing stream is registered under the Id, together with the entity
            // identifier and the column name. A missing stream instead gets a nil attribute of
            // "true", which the import reads through IsNilAttributeSet.
            if (entity.ExistProductImageFileStream())
                context.FileStreamInformation.AddFileStream(fileStreamReferenceId, entityIdentifier, "ProductImage");
            else
                writer.WriteAttributeString("nil", XmlConvert.ToString(true));
            writer.WriteEndElement();
            fileStreamReferenceId = Guid.NewGuid().ToString();
            writer.WriteStartElement("WixClientOutput");
            writer.WriteAttributeString("Id", fileStreamReferenceId);
            if (entity.ExistWixClientOutputFileStream())
                context.FileStreamInformation.AddFileStream(fileStreamReferenceId, entityIdentifier, "WixClientOutput");
            else
                writer.WriteAttributeString("nil", XmlConvert.ToString(true));
            writer.WriteEndElement();
            fileStreamReferenceId = Guid.NewGuid().ToString();
            writer.WriteStartElement("WixServerOutput");
            writer.WriteAttributeString("Id", fileStreamReferenceId);
            if (entity.ExistWixServerOutputFileStream())
                context.FileStreamInformation.AddFileStream(fileStreamReferenceId, entityIdentifier, "WixServerOutput");
            else
                writer.WriteAttributeString("nil", XmlConvert.ToString(true));
            writer.WriteEndElement();
            fileStreamReferenceId = Guid.NewGuid().ToString();
            writer.WriteStartElement("WixWebClientOutput");
            writer.WriteAttributeString("Id", fileStreamReferenceId);
            if (entity.ExistWixWebClientOutputFileStream())
                context.FileStreamInformation.AddFileStream(fileStreamReferenceId, entityIdentifier, "WixWebClientOutput");
            else
                writer.WriteAttributeString("nil", XmlConvert.ToString(true));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Emits one FileStream element per existing stream, in the same order as the references,
        /// with the stream's bytes written as Base64 text. Absent streams produce no element at
        /// all.
        /// </summary>
        public override void WriteFileStreams(ProductionSnapshotBinary entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            if (entity.ExistProductImageFileStream())
            {
                writer.WriteStartElement("FileStream");
                // The Id is looked up in context.FileStreamInformation by the entity identifier
                // alone, so this method depends on WriteFileStreamReferences having registered the
                // streams first.
                writer.WriteAttributeString("Id", context.FileStreamInformation.GetFileStreamContent(entityIdentifier).FileStreamIdentifier);
                // The using block disposes the read stream even if writing the Base64 text throws.
                using (Stream fileStream = entity.GetProductImageFileStream(FileAccess.Read))
                    writer.WriteStreamAsBase64(fileStream);
                writer.WriteEndElement();
            }
            if (entity.ExistWixClientOutputFileStream())
            {
                writer.WriteStartElement("FileStream");
                writer.WriteAttributeString("Id", context.FileStreamInformation.GetFileStreamContent(entityIdentifier).FileStreamIdentifier);
                using (Stream fileStream = entity.GetWixClientOutputFileStream(FileAccess.Read))
                    writer.WriteStreamAsBase64(fileStream);
                writer.WriteEndElement();
            }
            if (entity.ExistWixServerOutputFileStream())
            {
                writer.WriteStartElement("FileStream");
                writer.WriteAttributeString("Id", context.FileStreamInformation.GetFileStreamContent(entityIdentifier).FileStreamIdentifier);
                using (Stream fileStream = entity.GetWixServerOutputFileStream(FileAccess.Read))
                    writer.WriteStreamAsBase64(fileStream);
                writer.WriteEndElement();
            }
            if (entity.ExistWixWebClientOutputFileStream())
            {
                writer.WriteStartElement("FileStream");
                writer.WriteAttributeString("Id", context.FileStreamInformation.GetFileStreamContent(entityIdentifier).FileStreamIdentifier);
                using (Stream fileStream = entity.GetWixWebClientOutputFileStream(FileAccess.Read))
                    writer.WriteStreamAsBase64(fileStream);
                writer.WriteEndElement();
            }
        }

        public override void WriteXmiObjectElements(ProductionSnapshotBinary entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Returns without marking anything when there is no parent. Otherwise it flags the
        /// identifier as having a parent, asks the exporter for the parent's runtime type to mark
        /// the parent, and records this entity as its child.
        /// </summary>
        public override void MarkDependencies(ProductionSnapshotBinary entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // This returns null when the binary has no snapshot; nothing is marked in that case.
            EntityIdentifier parent = GetParentProductionSnapshotIdentifier(entity, context);
            if (parent == null)
                return;
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parent.Type).MarkForExport(parent, context);
            // The property name "ProductionSnapshotBinary" is the same name that SetParent on the
            // import side checks before it reattaches the snapshot.
            AddMarkedChildEntity(parent, "ProductionSnapshotBinary", entityIdentifier, context);
        }

        public override void MarkChildren(ProductionSnapshotBinary entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        /// <summary>
        /// XmlConvert writes the Guid in its standard text form, which SetUuid on import parses
        /// back with XmlConvert.ToGuid; GetOuid and GetCuid follow the same pattern.
        /// </summary>
        public override string GetUuid(ProductionSnapshotBinary entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(ProductionSnapshotBinary entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Returns null for a binary with no snapshot. Otherwise it pairs the parent's runtime type
        /// with the identifier that EntityManager gives it in this context.
        /// </summary>
        private static EntityIdentifier GetParentProductionSnapshotIdentifier(ProductionSnapshotBinary entity, ExportContext context)
        {
            ProductionSnapshot parent = entity.ProductionSnapshot;
            return parent == null ? null : new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
        }

        public override string GetCuid(ProductionSnapshotBinary entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }
    }
}
