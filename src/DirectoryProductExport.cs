/*
 * Writes a DirectoryProduct entity into an XMI export through an XmlWriter. Every step is first
 * handed to the shared element exporter held by the context (context.IElementExportInstance), so
 * the inherited element data comes first and this type only adds to it. Only
 * WriteXmiValueAttributes adds anything of its own: the creation date, an optional description,
 * the upload size limit and an optional maximum file size. The remaining overrides add nothing
 * beyond the delegation, except GetLastRevisionId, which reads the latest revision through the
 * context's NHibernate session.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class DirectoryProductExport : EntityExportBase<DirectoryProduct, ExportContext>
    {
        public override void WriteXmiValueAttributes(DirectoryProduct entity, XmlWriter writer, ExportContext context)
		{
			// Delegating before writing keeps the inherited attributes ahead of this type's own
			// attributes on the same element.
			context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

			// XmlConvert in Utc mode converts the DateTime to UTC and writes it as ISO 8601 with a
			// trailing "Z".
			writer.WriteAttributeString("CreationDate", XmlConvert.ToString(entity.CreationDate, XmlDateTimeSerializationMode.Utc));

			// The attribute is written only when the inherited ExportProperty check allows
			// "DirectoryDescription" and the value is set; a null description leaves the attribute
			// out rather than writing it empty.
			if (ExportProperty("DirectoryDescription", context) && (entity.DirectoryDescription != null))
			{
				writer.WriteAttributeString("DirectoryDescription", entity.DirectoryDescription);
			}

		    // Unlike the other properties, the upload limit is written unconditionally, with its
		    // enum value turned into text by the context's XmlEnumConvert.
		    writer.WriteAttributeString("UploadFileSizeLimit", context.XmlEnumConvert.ToString(entity.UploadFileSizeLimit));

		    if (ExportProperty("MaxFileSize", context))
		    {
		        // MaxFileSize is nullable, so an allowed but unset value writes no attribute,
		        // while a set value such as 1048576 is written as "1048576".
		        if (entity.MaxFileSize.HasValue)
		        {
		            writer.WriteAttributeString("MaxFileSize", XmlConvert.ToString(entity.MaxFileSize.Value));
		        }
            }

		}

		public override void WriteXmiReferenceAttributes(DirectoryProduct entity, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

		}

		public override void WriteFileStreamReferences(DirectoryProduct entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);

		}

		public override void WriteFileStreams(DirectoryProduct entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);

		}

		public override void WriteXmiObjectElements(DirectoryProduct entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

		}

		public override void MarkDependencies(DirectoryProduct entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(DirectoryProduct entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(DirectoryProduct entity, ExportContext context)
		{
			return context.IElementExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(DirectoryProduct entity, ExportContext context)
		{
			return context.IElementExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(DirectoryProduct entity, ExportContext context)
		{
			return context.IElementExportInstance.GetCuid(entity, context);
		}

		public override long GetLastRevisionId(DirectoryProduct entity, ExportContext context)
		{
			var entityRevision = entity.GetLastRevision(context.NHibernateSession);
			// An entity with no revision yields -1 instead of a revision point id.
			if (entityRevision != null)
			{
				return entityRevision.DirectoryProductRevisionPointId;
			}
			return -1;
		}
	}
}
