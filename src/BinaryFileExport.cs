/*
 * Exports a BinaryFile to XMI by handing almost every step to the shared IElement exporter held in
 * the export context, so a binary file is written, marked and identified like any other element.
 * It adds only two things of its own: the raw content as a Base64 attribute, and the id of the
 * latest revision point, read through the context's NHibernate session.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class BinaryFileExport : EntityExportBase<BinaryFile, ExportContext>
	{

		#region Overrides of EntityExportBase<BinaryFile,ExportContext>

		public override void WriteXmiValueAttributes(BinaryFile entity, XmlWriter writer, ExportContext context)
		{
			// The shared element attributes are written first and Content follows them, so the
			// writer must still be inside the start tag for both calls.
			context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
			// Base64 keeps arbitrary bytes legal inside an XML attribute; for example the three
			// bytes 0x01 0x02 0x03 become "AQID". Convert.ToBase64String throws if Content is
			// null.
			writer.WriteAttributeString("Content", Convert.ToBase64String(entity.Content));
		}

		public override void WriteXmiReferenceAttributes(BinaryFile entity, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

		public override void WriteFileStreamReferences(BinaryFile entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(BinaryFile entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(BinaryFile entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			 context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(BinaryFile entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(BinaryFile entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(BinaryFile entity, ExportContext context)
		{
			return context.IElementExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(BinaryFile entity, ExportContext context)
		{
			return context.IElementExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(BinaryFile entity, ExportContext context)
		{
			return context.IElementExportInstance.GetCuid(entity, context);
		}

		public override long GetLastRevisionId(BinaryFile entity, ExportContext context)
		{
			// The newest revision is loaded through the context's session, so that session must be
			// open and able to reach this entity.
			BinaryFileRevision revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null)
			{
				return revision.BinaryFileRevisionPointId;
			}
			// A file with no revision yields -1 rather than an error.
			return -1;
		}
		

		#endregion

	}
}
