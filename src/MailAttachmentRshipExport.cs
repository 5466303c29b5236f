/*
 * Exports a mail attachment relationship entity to XMI by forwarding every step except the last
 * revision id to the exporter held on the context as IDependsRelationshipExportInstance. That
 * exporter supplies the value and reference attributes, file streams, object elements, dependency
 * and child marking, and the three identifiers. Only the last revision id is worked out here, from
 * the entity's own revision history.
 */
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Adds no attributes, references or children beyond those the
	/// IDependsRelationshipExportInstance exporter writes for the entity.
	/// </summary>
	public class MailAttachmentRshipExport : EntityExportBase<MailAttachmentRship, ExportContext>
	{
		public override void WriteXmiValueAttributes(MailAttachmentRship entity, XmlWriter writer, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.WriteXmiValueAttributes(entity, writer, context);
		}

		public override void WriteXmiReferenceAttributes(MailAttachmentRship entity, XmlWriter writer, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		public override void WriteFileStreamReferences(MailAttachmentRship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(MailAttachmentRship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(MailAttachmentRship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(MailAttachmentRship entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(MailAttachmentRship entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(MailAttachmentRship entity, ExportContext context)
		{
			return context.IDependsRelationshipExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(MailAttachmentRship entity, ExportContext context)
		{
			return context.IDependsRelationshipExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(MailAttachmentRship entity, ExportContext context)
		{
			return context.IDependsRelationshipExportInstance.GetCuid(entity, context);
		}

		public override long GetLastRevisionId(MailAttachmentRship entity, ExportContext context)
		{
// Looks up the newest revision through the NHibernate session on the context and returns its
// revision point id. When the entity has no revision at all, the method returns -1, so callers get
// a sentinel number rather than null.
var revision = MailAttachmentRshipRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
if (revision != null) return revision.MailAttachmentRshipRevisionPointId;
return -1;
		}
	}
}
