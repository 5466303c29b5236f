/*
 * Writes a mail entity to XMI. The value attributes combine the generic element attributes with
 * the mail's own fields. References, file streams, object elements, dependency and child marking
 * and the identifiers are forwarded to the element exporter on the context. The last revision id
 * comes from the mail's revision history.
 */
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class MailExport : EntityExportBase<Mail, ExportContext>
	{
		public override void WriteXmiValueAttributes(Mail entity, XmlWriter writer, ExportContext context)
		{
// The generic element attributes are written first, so the mail fields follow them on the same
// element. All of these WriteAttributeString calls must happen while the writer is still on the
// start tag, before any child content.
context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
writer.WriteAttributeString("Subject", entity.Subject);
writer.WriteAttributeString("Body", entity.Body);
writer.WriteAttributeString("To", entity.To);
// CC, Bcc, MessageId and ReceiveDateTime are optional: each is written only when ExportProperty
// allows it for this context and a value exists. Subject, Body, To, From and ThreadTopic are
// written with no such check.
if (ExportProperty("CC", context) && entity.CC != null)
	writer.WriteAttributeString("CC", entity.CC);
if (ExportProperty("Bcc", context) && entity.Bcc != null)
	writer.WriteAttributeString("Bcc", entity.Bcc);
writer.WriteAttributeString("From", entity.From);
// Enum values are turned into text by the context's XmlEnumConvert rather than by calling ToString
// on the enum.
writer.WriteAttributeString("MailPriority", context.XmlEnumConvert.ToString(entity.MailPriority));
if (ExportProperty("ReceiveDateTime", context))
	if (entity.ReceiveDateTime.HasValue)
		writer.WriteAttributeString("ReceiveDateTime", XmlConvert.ToString(entity.ReceiveDateTime.Value, XmlDateTimeSerializationMode.Utc));
writer.WriteAttributeString("ThreadTopic", entity.ThreadTopic);
if (ExportProperty("MessageId", context) && entity.MessageId != null)
	writer.WriteAttributeString("MessageId", entity.MessageId);
// XmlConvert writes the flag as the lowercase xs:boolean text true or false.
writer.WriteAttributeString("Seen", XmlConvert.ToString(entity.Seen));
writer.WriteAttributeString("MailReceiveProtocol", context.XmlEnumConvert.ToString(entity.MailReceiveProtocol));
		}

		public override void WriteXmiReferenceAttributes(Mail entity, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		public override void WriteFileStreamReferences(Mail entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(Mail entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(Mail entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(Mail entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(Mail entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(Mail entity, ExportContext context)
		{
			return context.IElementExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(Mail entity, ExportContext context)
		{
			return context.IElementExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(Mail entity, ExportContext context)
		{
			return context.IElementExportInstance.GetCuid(entity, context);
		}

		public override long GetLastRevisionId(Mail entity, ExportContext context)
		{
// Returns the revision point id of the newest revision, or -1 when the mail has no revision yet.
var revision = MailRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
if (revision != null) return revision.MailRevisionPointId;
return -1;
		}
	}
}
