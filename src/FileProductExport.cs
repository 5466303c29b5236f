/*
 * Exports a FileProduct entity to XMI: after the shared element exporter writes its part, it adds
 * file metadata, a reference to the file's Extension and the binary file content. The content is
 * written in two linked passes. WriteFileStreamReferences emits a "Content" element with a fresh
 * GUID id and registers that id in context.FileStreamInformation under the entity identifier.
 * WriteFileStreams later looks that registration up, so it depends on the reference pass having
 * run for the same entity, and writes the bytes in a "FileStream" element carrying the same id.
 * MarkDependencies marks the Extension for export so that the written reference can be resolved.
 */
using System;
using System.IO;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class FileProductExport : EntityExportBase<FileProduct, ExportContext>
	{
		public override void WriteXmiValueAttributes(FileProduct entity, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

			// All three file dates are converted to UTC and written as ISO 8601 strings ending in
			// "Z".
			writer.WriteAttributeString("FileCreationDate", XmlConvert.ToString(entity.FileCreationDate, XmlDateTimeSerializationMode.Utc));
			writer.WriteAttributeString("FileModificationDate", XmlConvert.ToString(entity.FileModificationDate, XmlDateTimeSerializationMode.Utc));
			writer.WriteAttributeString("FileAccessDate", XmlConvert.ToString(entity.FileAccessDate, XmlDateTimeSerializationMode.Utc));
			writer.WriteAttributeString("FileSizeInBytes", XmlConvert.ToString(entity.FileSizeInBytes));
			writer.WriteAttributeString("FileAttributes", XmlConvert.ToString(entity.FileAttributes));
			writer.WriteAttributeString("Checksum", entity.Checksum);

			// The description is optional: it is skipped when the ExportProperty check rejects it
			// or when it is null.
			if (ExportProperty("FileDescription", context) && (entity.FileDescription != null))
			{
				writer.WriteAttributeString("FileDescription", entity.FileDescription);
			}

		}

		public override void WriteXmiReferenceAttributes(FileProduct entity, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

			// The same gate and null check as in GetAssociatedExtensionIdentifier, so the
			// Extension referenced here is the one MarkDependencies marked for export.
			if (ExportReferenceEntity(entity, "Extension", context) && entity.Extension != null)
			{
				writer.WriteAttributeString("Extension", context.ExtensionExportInstance.GetXmiId(entity.Extension, context));
			}
		}

		public override void WriteFileStreamReferences(FileProduct entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);

			// A new GUID is made on every call, so the id differs between exports; it only ties
			// this Content element to the FileStream element written later.
			String FileStreamIdentifier = Guid.NewGuid().ToString();
			writer.WriteStartElement("Content");
			writer.WriteAttributeString("Id", FileStreamIdentifier);
			// When the file has no stored content, the element is written with nil="true" and
			// nothing is registered, so no later FileStream lookup exists for that entity.
			if (entity.ExistContentFileStream())
			{
				context.FileStreamInformation.AddFileStream(FileStreamIdentifier, entityIdentifier, "Content");
			}
			else
			{
				writer.WriteAttributeString("nil", XmlConvert.ToString(true));
			}
			writer.WriteEndElement();
		}

		public override void WriteFileStreams(FileProduct entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);

			writer.WriteStartElement("FileStream");
			// Reads back the identifier registered during WriteFileStreamReferences under this
			// entity identifier, which links the FileStream element to its Content element.
			writer.WriteAttributeString("Id", context.FileStreamInformation.GetFileStreamContent(entityIdentifier).FileStreamIdentifier);
			// The content stream is opened read-only and disposed by the using block as soon as
			// its bytes have been written into the element.
			using (Stream stream = entity.GetContentFileStream(FileAccess.Read))
			{
				writer.WriteStreamAsBase64(stream);
			}
			writer.WriteEndElement();
		}

		public override void WriteXmiObjectElements(FileProduct entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(FileProduct entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

			// Null when the Extension reference is excluded from the export or not set, and in
			// that case nothing is marked.
			EntityIdentifier AssociatedExtensionIdentifier = GetAssociatedExtensionIdentifier(entity, context);
			if (AssociatedExtensionIdentifier != null)
			{
				// The exporter is picked by the Extension's runtime type, which means a subclass
				// of Extension is handled by its own exporter.
				context.GetExporterInstance(AssociatedExtensionIdentifier.Type).MarkForExport(AssociatedExtensionIdentifier, context);
			}

		}

		public override void MarkChildren(FileProduct entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(FileProduct entity, ExportContext context)
		{
			return context.IElementExportInstance.GetUuid(entity, context);
		}

		private static EntityIdentifier GetAssociatedCheckOutUserIdentifier(FileProduct entity, ExportContext context)
		{
			DatabaseUser CheckOutUser = entity.CheckOutUser;
			if (CheckOutUser != null)
			{
				return new EntityIdentifier(CheckOutUser.GetType(), EntityManager.GetIdentifier(CheckOutUser, context));
			}
			return null;
		}

		public override string GetOuid(FileProduct entity, ExportContext context)
		{
			return context.IElementExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(FileProduct entity, ExportContext context)
		{
			return context.IElementExportInstance.GetCuid(entity, context);
		}

		public override long GetLastRevisionId(FileProduct entity, ExportContext context)
		{
			var entityRevision = entity.GetLastRevision(context.NHibernateSession);
			// A file with no revision yields -1.
			if (entityRevision != null)
			{
				return entityRevision.FileProductRevisionPointId;
			}
			return -1;
		}

		/// <summary>
		/// Builds the Extension's identifier from its runtime type and the id from EntityManager,
		/// returning null when the reference is filtered out or empty.
		/// </summary>
		private EntityIdentifier GetAssociatedExtensionIdentifier(FileProduct entity, ExportContext context)
		{
			if (!ExportReferenceEntity(entity, "Extension", context))
			{
				return null;
			}

			Extension AssociatedEntityInstance = entity.Extension;
			if (AssociatedEntityInstance == null)
			{
				return null;
			}
			return new EntityIdentifier(AssociatedEntityInstance.GetType(), EntityManager.GetIdentifier(AssociatedEntityInstance, context));
		}
	}
}
