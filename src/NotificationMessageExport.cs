/*
 * Exports NotificationMessage entities by forwarding every operation to the Message exporter held
 * on the context. The entity, identifier, writer and context are passed through unchanged, with
 * the entity treated as a Message. No attributes, elements, dependencies or children of its own
 * are added. A notification message's XMI attributes, child elements, uuid, ouid and cuid, and the
 * entities it marks, are therefore exactly those that MessageExport produces for it. Any change to
 * MessageExport applies here too.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class NotificationMessageExport : EntityExportBase<NotificationMessage, ExportContext>
	{
		public override void WriteXmiValueAttributes(NotificationMessage entity, XmlWriter writer, ExportContext context)
		{
			// Only the Message-level value attributes are written; any members specific to a
			// notification message do not reach the XMI.
			context.MessageExportInstance.WriteXmiValueAttributes(entity, writer, context);
		}
		public override void WriteXmiReferenceAttributes(NotificationMessage entity, XmlWriter writer, ExportContext context)
		{
			context.MessageExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}
		public override void WriteFileStreamReferences(NotificationMessage entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.MessageExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}
		public override void WriteFileStreams(NotificationMessage entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.MessageExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}
		public override void WriteXmiObjectElements(NotificationMessage entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			// Child elements come from the marked-child records that MessageExport.MarkChildren
			// stores for this same entityIdentifier, which the forwarding below also produces.
			context.MessageExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}
		public override void MarkDependencies(NotificationMessage entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.MessageExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}
		public override void MarkChildren(NotificationMessage entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// Marking children through MessageExport records them under the key that the forwarded
			// WriteXmiObjectElements reads, so both phases must go through the same exporter.
			context.MessageExportInstance.MarkChildren(entity, entityIdentifier, context);
		}
	  /// <summary>
	  /// The identity strings come from the Message fields, so a notification message is identified
	  /// exactly like a plain message.
	  /// </summary>
	  public override string GetUuid(NotificationMessage entity, ExportContext context) {
	    return context.MessageExportInstance.GetUuid(entity, context);
	  }

	  public override string GetOuid(NotificationMessage entity, ExportContext context) {
	    return context.MessageExportInstance.GetOuid(entity, context);
	  }

	  public override string GetCuid(NotificationMessage entity, ExportContext context) {
	    return context.MessageExportInstance.GetCuid(entity, context);
	  }
	}
}
