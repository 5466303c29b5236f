/*
 * Exports a ChatMessage by first running the shared Message exporter from the context in every
 * phase, then adding what is specific to chat messages: the sender's full name, a reference to the
 * sending user, and the link to the owning chat. Marking the message also marks its chat and
 * registers the message as one of that chat's "ChatMessages" children.
 * ChatExport.WriteXmiObjectElements reads that role to write the message among the chat's
 * children. The sending user is marked as a separate object and is written here only as a
 * reference id.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.Xml;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    
    public partial class ChatMessageExport
        : EntityExportBase<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ChatMessage, ExportContext>
    {
        /// Write all XML-Attributes for current XMI-Object.
        public override void WriteXmiValueAttributes(ChatMessage entity, XmlWriter writer, ExportContext context)
        {
            // The Message attributes are written first, so the chat-specific attribute follows
            // them on the same element.
            context.MessageExportInstance.WriteXmiValueAttributes(entity, writer, context);
            if (this.ExportProperty("SendByUserFullName", context))
            {
                if (entity.SendByUserFullName != null)
                {
                    writer.WriteAttributeString("SendByUserFullName", entity.SendByUserFullName);
                }
            }
        }
        
        /// Write all XML-Attributes for reference-ships from current XMI-Object.
        public override void WriteXmiReferenceAttributes(ChatMessage entity, XmlWriter writer, ExportContext context)
        {
            // SendByUser is written only under the same ExportReferenceEntity check that
            // MarkDependencies uses before marking the user, so a user whose id is written here
            // has also been marked for export.
            context.MessageExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            
            // SendByUser
            if(this.ExportReferenceEntity(entity, "SendByUser", context))
            {
                if(entity.SendByUser != null)
                {
                    // The value written is the user's XMI id from the database-user exporter, not
                    // the user's data.
                    writer.WriteAttributeString("SendByUser", context.DatabaseUserExportInstance.GetXmiId(entity.SendByUser, context));
                }
            }
        }
        
        /// Write all FileStream references for current XMI-Object.
        public override void WriteFileStreamReferences(ChatMessage entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.MessageExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }
        
        /// Write all individual FileStreams
        public override void WriteFileStreams(ChatMessage entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.MessageExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }
        
        /// Write all XML-elements and objects for child-relationships of current XMI-Object.
        public override void WriteXmiObjectElements(ChatMessage entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.MessageExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }
        
        /// Mark all dependencies for current entity  for a XMIExport.
        public override void MarkDependencies(ChatMessage entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // The parent chat is marked with MarkForExport, unlike ChatExport.MarkChildren, which
            // marks its children with MarkForExportWithChildren.
            context.MessageExportInstance.MarkDependencies(entity, entityIdentifier, context);
            EntityIdentifier chatForChatMessagesIdentifier = GetParentChatIdentifier(entity, context);
            // This message's identifier is flagged as having a parent before it is added to the
            // chat.
            entityIdentifier.HasParent = true;
            IEntityExporter chatExporter = context.GetExporterInstance(chatForChatMessagesIdentifier.Type);
            chatExporter.MarkForExport(chatForChatMessagesIdentifier, context);
            // The role string "ChatMessages" must match the one ChatExport.WriteXmiObjectElements
            // looks up when it writes the chat's children.
            this.AddMarkedChildEntity(chatForChatMessagesIdentifier, "ChatMessages", entityIdentifier, context);
            // SendByUser
            EntityIdentifier sendByUserIdentifier = GetAssociatedSendByUserIdentifier(entity, context);
            // A null identifier means the reference is excluded or the message has no sender; in
            // that case no user is marked.
            if(sendByUserIdentifier != null)
            {
                IEntityExporter referenceExporter = context.GetExporterInstance(sendByUserIdentifier.Type);
                referenceExporter.MarkForExport(sendByUserIdentifier, context);
            }
        }
        
        /// Mark all children for current entity for a XMIExport.
        public override void MarkChildren(ChatMessage entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.MessageExportInstance.MarkChildren(entity, entityIdentifier, context);
        }
        
        /// <summary>
        /// The identifier strings come from the Message exporter, so a chat message gets its Uuid,
        /// Ouid and Cuid exactly as a Message would.
        /// </summary>
        public override string GetUuid(ChatMessage entity, ExportContext context)
        {
            return context.MessageExportInstance.GetUuid(entity, context);
        }
        
        /// <summary>
        /// Returns the identifier of the owning chat, built from its runtime type, or null when the
        /// message has no chat.
        /// </summary>
        private static EntityIdentifier GetParentChatIdentifier(ChatMessage entity, ExportContext context)
        {
            Chat value = entity.Chat;
            if (value != null)
            {
                return new EntityIdentifier(value.GetType(), EntityManager.GetIdentifier(value, context));
            }
            else
            {
                return null;
            }
        }
        
        public override string GetOuid(ChatMessage entity, ExportContext context)
        {
            return context.MessageExportInstance.GetOuid(entity, context);
        }
        
        /// <summary>
        /// Returns null when the SendByUser reference is not exported or is unset; otherwise
        /// returns an identifier built from the user's runtime type.
        /// </summary>
        private EntityIdentifier GetAssociatedSendByUserIdentifier(ChatMessage entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "SendByUser", context))
            {
                return null;
            }
            var instance = entity.SendByUser;
            if(instance != null)
            {
                return new EntityIdentifier(instance.GetType(), EntityManager.GetIdentifier(instance, context));
            }
            return null;
        }
        
        public override string GetCuid(ChatMessage entity, ExportContext context)
        {
            return context.MessageExportInstance.GetCuid(entity, context);
        }
    }
}
