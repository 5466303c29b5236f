/*
 * Exports a Message entity to XMI by writing its values and its shared-element reference as XML
 * attributes and its receiving-status children as nested elements. It also marks related entities
 * in the ExportContext so they are exported too. MarkDependencies marks the referenced shared
 * element. MarkChildren marks each receiving-status child with its own children and records it
 * under the key "ReceivingUserMessageNotificationStatus". WriteXmiObjectElements later asks for
 * the marked children under that same key, so the key strings must stay identical. The uuid, ouid
 * and cuid strings come straight from the entity through XmlConvert.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class MessageExport : EntityExportBase<Message, ExportContext>
	{
		public override void WriteXmiValueAttributes(Message entity, XmlWriter writer, ExportContext context)
		{
			writer.WriteAttributeString("Content", entity.Content);
			// The Utc mode makes XmlConvert convert the value to UTC before formatting, so the
			// attribute carries a UTC timestamp whatever the entity's DateTime kind is.
			writer.WriteAttributeString("SendDate", XmlConvert.ToString(entity.SendDate, XmlDateTimeSerializationMode.Utc));
			// Each optional shared-element attribute is written only when ExportProperty allows
			// that property name and the value is non-null, so a null leaves the attribute out
			// instead of writing an empty string.
			if (ExportProperty("SharedElementName", context) && entity.SharedElementName != null) writer.WriteAttributeString("SharedElementName", entity.SharedElementName);
			// The nested check writes the uuid only when the nullable holds a value.
			if (ExportProperty("SharedElementUuid", context)) 
				if (entity.SharedElementUuid.HasValue) writer.WriteAttributeString("SharedElementUuid", XmlConvert.ToString(entity.SharedElementUuid.Value));
			if (ExportProperty("SharedElementStereoTypeName", context) && entity.SharedElementStereoTypeName != null) writer.WriteAttributeString("SharedElementStereoTypeName", entity.SharedElementStereoTypeName);
			if (ExportProperty("SharedElementCurrentStateName", context) && entity.SharedElementCurrentStateName != null) writer.WriteAttributeString("SharedElementCurrentStateName", entity.SharedElementCurrentStateName);
			if (ExportProperty("SharedElementTargetStateName", context) && entity.SharedElementTargetStateName != null) writer.WriteAttributeString("SharedElementTargetStateName", entity.SharedElementTargetStateName);
			if (ExportProperty("SharedElementOwnerName", context) && entity.SharedElementOwnerName != null) writer.WriteAttributeString("SharedElementOwnerName", entity.SharedElementOwnerName);
			// The enum is written unconditionally and formatted by the context's XmlEnumConvert
			// rather than by Enum.ToString.
			writer.WriteAttributeString("ReasonForSendingNotification", context.XmlEnumConvert.ToString(entity.ReasonForSendingNotification));
		}
		public override void WriteXmiReferenceAttributes(Message entity, XmlWriter writer, ExportContext context)
		{
			// This is gated by the same ExportReferenceEntity check as
			// GetAssociatedSharedElementIdentifier, so the reference attribute appears only when
			// the dependency marking would also have run.
			if (ExportReferenceEntity(entity, "SharedElement", context) && entity.SharedElement != null) writer.WriteAttributeString("SharedElement", context.IElementExportInstance.GetXmiId(entity.SharedElement, context));
		}
		/// <summary>
		/// Messages carry no file stream data, so both file stream hooks write nothing.
		/// </summary>
		public override void WriteFileStreamReferences(Message entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}
		public override void WriteFileStreams(Message entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}
		public override void WriteXmiObjectElements(Message entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			// This yields the children that MarkChildren recorded under this key; a child skipped
			// there never shows up here.
			foreach (EntityIdentifier childIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ReceivingUserMessageNotificationStatus", context))
			{
				// The exporter is chosen by the child's runtime type, so subclasses of the status
				// entity use their own exporter.
				context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "ReceivingUserMessageNotificationStatus", writer, context);
			}
		}
		public override void MarkDependencies(Message entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			EntityIdentifier SharedElementIdentifier = GetAssociatedSharedElementIdentifier(entity, context);
			if (SharedElementIdentifier != null)
			{
				// The shared element is marked without its children; only the referenced object
				// itself is pulled into the export.
				context.GetExporterInstance(SharedElementIdentifier.Type).MarkForExport(SharedElementIdentifier, context);
			}
		}
		public override void MarkChildren(Message entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			foreach (EntityIdentifier childEntityIdentifier in GetChildReceivingUserMessageNotificationStatusIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				// Registering the child under the parent identifier is what lets
				// WriteXmiObjectElements emit it as a nested element later.
				AddMarkedChildEntity(entityIdentifier, "ReceivingUserMessageNotificationStatus", childEntityIdentifier, context);
			}
		}
	
		/// <summary>
		/// Returns an empty sequence when child export is disabled for this relation; otherwise it
		/// returns one identifier per child that the context does not ignore.
		/// </summary>
		private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildReceivingUserMessageNotificationStatusIdentifiers(Message entity, ExportContext context)
		{
			if(!ExportChildEntities(entity, "ReceivingUserMessageNotificationStatus", context)) 
			{
				return Enumerable.Empty<EntityIdentifier>();
			}

			// The filter accepts every child, so only the IgnoreChildByExport check below can drop
			// one.
			Func<ReceivingUserMessageNotificationStatus, bool> WhereClause = 
				childEntityInstance => true;

			Collection<EntityIdentifier> childEntityIdentifiers = new Collection<EntityIdentifier>();
			foreach (ReceivingUserMessageNotificationStatus childEntityInstance in entity.ReceivingUserMessageNotificationStatus.Where(WhereClause))
			{
				// This check uses the qualified key
				// "Message.ReceivingUserMessageNotificationStatus", not the short key used for
				// marking and writing.
				if (context.IgnoreChildByExport("Message.ReceivingUserMessageNotificationStatus", childEntityInstance.Id))
				{
					continue;
				}

				// The runtime type is stored, not the declared type, so a later exporter lookup
				// resolves to the concrete class.
				EntityIdentifier childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				childEntityIdentifiers.Add(childEntityIdentifier);
			}

			return childEntityIdentifiers;
		}

		public override string GetUuid(Message entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		public override string GetOuid(Message entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		/// <summary>
		/// Returns null when reference export is disabled or the message has no shared element;
		/// MarkDependencies skips marking on null.
		/// </summary>
		private EntityIdentifier GetAssociatedSharedElementIdentifier(Message entity, ExportContext context)
		{
			if (!ExportReferenceEntity(entity, "SharedElement", context))
			{
				return null;
			}

			IElement associatedEntityInstance = entity.SharedElement;
			if (associatedEntityInstance == null)
				return null;
			return new EntityIdentifier(associatedEntityInstance.GetType(), EntityManager.GetIdentifier(associatedEntityInstance, context));
		}

	    public override string GetCuid(Message entity, ExportContext context) {
            return XmlConvert.ToString(entity.Cuid);
        }
	}
}
