/*
 * Exports the per-recipient status of a message: three boolean flags as attributes and the
 * receiving database user as a reference attribute. It writes no child elements or file streams.
 * MarkDependencies links the status back to its parent. It flags the identifier as having a
 * parent, marks the parent message for export and registers itself as a marked child under
 * "ReceivingUserMessageNotificationStatus". That key is the one MessageExport reads when it writes
 * nested elements, so marking a status on its own still pulls in its message and its receiving
 * user.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class ReceivingUserMessageNotificationStatusExport : EntityExportBase<ReceivingUserMessageNotificationStatus, ExportContext>
	{
		public override void WriteXmiValueAttributes(ReceivingUserMessageNotificationStatus entity, XmlWriter writer, ExportContext context)
		{
			// XmlConvert writes booleans as lowercase "true" or "false", independent of culture.
			writer.WriteAttributeString("WasReceived", XmlConvert.ToString(entity.WasReceived));
			writer.WriteAttributeString("WasRead", XmlConvert.ToString(entity.WasRead));
			writer.WriteAttributeString("WasNotifiedExternally", XmlConvert.ToString(entity.WasNotifiedExternally));
		}
		public override void WriteXmiReferenceAttributes(ReceivingUserMessageNotificationStatus entity, XmlWriter writer, ExportContext context)
		{
			// The user reference is written as the XMI id from the DatabaseUser exporter, with no
			// export-setting check and no null check here.
			writer.WriteAttributeString("ReceivedByUser", context.DatabaseUserExportInstance.GetXmiId(entity.ReceivedByUser, context));
		}
		public override void WriteFileStreamReferences(ReceivingUserMessageNotificationStatus entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}
		public override void WriteFileStreams(ReceivingUserMessageNotificationStatus entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}
		public override void WriteXmiObjectElements(ReceivingUserMessageNotificationStatus entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}
		public override void MarkDependencies(ReceivingUserMessageNotificationStatus entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			EntityIdentifier ParentEntityIdentifier = GetParentMessageIdentifier(entity, context);
			// Setting HasParent before registration marks this status as owned by a message rather
			// than as a standalone export root.
			entityIdentifier.HasParent = true;
			// The parent is marked with MarkForExport rather than MarkForExportWithChildren, so
			// other statuses of the same message are not pulled in by this call.
			context.GetExporterInstance(ParentEntityIdentifier.Type).MarkForExport(ParentEntityIdentifier, context); 
			// The key here must match MessageExport's key, or the status would be marked but never
			// written under its message.
			AddMarkedChildEntity(ParentEntityIdentifier, "ReceivingUserMessageNotificationStatus", entityIdentifier, context);
			// The receiving user is marked only when one is set; a null user only skips this step.
			EntityIdentifier ReceivedByUserIdentifier = GetAssociatedReceivedByUserIdentifier(entity, context);
			if (ReceivedByUserIdentifier != null)
				context.GetExporterInstance(ReceivedByUserIdentifier.Type).MarkForExport(ReceivedByUserIdentifier, context);
		}
		public override void MarkChildren(ReceivingUserMessageNotificationStatus entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
		}
		public override string GetUuid(ReceivingUserMessageNotificationStatus entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}
		/// <summary>
		/// Returns null when the status has no parent message; otherwise it builds an identifier
		/// from the message's runtime type.
		/// </summary>
		private static EntityIdentifier GetParentMessageIdentifier(ReceivingUserMessageNotificationStatus entity, ExportContext context)
		{
			Message parentEntityInstance = entity.Message;
			if (parentEntityInstance != null)
			return new EntityIdentifier(parentEntityInstance.GetType(), EntityManager.GetIdentifier(parentEntityInstance, context));
			return null;
		}

		public override string GetOuid(ReceivingUserMessageNotificationStatus entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}
		private EntityIdentifier GetAssociatedReceivedByUserIdentifier(ReceivingUserMessageNotificationStatus entity, ExportContext context)
		{
			// A null user gives a null identifier, which MarkDependencies treats as nothing to
			// mark.
			DatabaseUser associatedEntityInstance = entity.ReceivedByUser;
			if (associatedEntityInstance == null)
				return null;
			return new EntityIdentifier(associatedEntityInstance.GetType(), EntityManager.GetIdentifier(associatedEntityInstance, context));
		}

	    /// <summary>
	    /// The cuid, like the uuid and ouid, is formatted with XmlConvert so the text does not
	    /// depend on culture.
	    /// </summary>
	    public override string GetCuid(ReceivingUserMessageNotificationStatus entity, ExportContext context) {
	        return XmlConvert.ToString(entity.Cuid);
	    }
	}
}
