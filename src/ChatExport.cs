/*
 * Serializes a Chat entity into XMI in two phases that share the ExportContext. In the marking
 * phase, MarkChildren collects the chat's project groups, users and messages. It asks each child's
 * own exporter to mark that child together with its children, and records the child in the context
 * under a role name. In the writing phase, WriteXmiValueAttributes emits the chat's scalar
 * attributes, and WriteXmiObjectElements writes the recorded children back out under the same role
 * names. References, file streams and dependencies add nothing for a chat.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.Xml;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    
    public partial class ChatExport
        : EntityExportBase<global::Ixtevo.Objectif.Components.EntityComponent.Entities.Chat, ExportContext>
    {
        /// Write all XML-Attributes for current XMI-Object.
        public override void WriteXmiValueAttributes(Chat entity, XmlWriter writer, ExportContext context)
        {
            // Each optional property is checked with ExportProperty and skipped when null, so a
            // missing attribute means the property was either excluded or null. The two flags at
            // the end are not checked and are written on every call.
            if (this.ExportProperty("Name", context))
            {
                if (entity.Name != null)
                {
                    writer.WriteAttributeString("Name", entity.Name);
                }
            }
            if (this.ExportProperty("ChatIcon", context))
            {
                if (entity.ChatIcon != null)
                {
                    // Byte arrays are written as a Base64 attribute value; for example, the bytes
                    // 0x01 0x02 0x03 become "AQID".
                    writer.WriteAttributeString("ChatIcon", global::System.Convert.ToBase64String(entity.ChatIcon));
                }
            }
            // XmlConvert writes booleans as lowercase "true" or "false".
            writer.WriteAttributeString("IsGroupChat", XmlConvert.ToString(entity.IsGroupChat));
            writer.WriteAttributeString("IsSystemChat", XmlConvert.ToString(entity.IsSystemChat));
        }
        
        /// Write all XML-Attributes for reference-ships from current XMI-Object.
        public override void WriteXmiReferenceAttributes(Chat entity, XmlWriter writer, ExportContext context)
        {
        }
        
        /// Write all FileStream references for current XMI-Object.
        public override void WriteFileStreamReferences(Chat entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }
        
        /// Write all individual FileStreams
        public override void WriteFileStreams(Chat entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }
        
        /// Write all XML-elements and objects for child-relationships of current XMI-Object.
        public override void WriteXmiObjectElements(Chat entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // Reads the identifiers stored under the "ChatProjectGroups" role, both those recorded
            // by MarkChildren and those registered from the child side, as
            // ChatMessageExport.MarkDependencies does for "ChatMessages". Each role string here
            // must match the one used when marking, because this loop only sees identifiers stored
            // under that exact role.
            foreach (EntityIdentifier chatProjectGroupsIdentifier in base.GetMarkedChildrenIdentifiers(entityIdentifier, "ChatProjectGroups", context))
            {
                // The exporter is chosen by the identifier's recorded runtime type, so a subclass
                // of the child entity is written by the exporter for that subclass.
                IEntityExporter childExporter = context.GetExporterInstance(chatProjectGroupsIdentifier.Type);
                childExporter.Write(chatProjectGroupsIdentifier, "ChatProjectGroups", writer, context);
            }
            foreach (EntityIdentifier chatUsersIdentifier in base.GetMarkedChildrenIdentifiers(entityIdentifier, "ChatUsers", context))
            {
                IEntityExporter childExporter = context.GetExporterInstance(chatUsersIdentifier.Type);
                childExporter.Write(chatUsersIdentifier, "ChatUsers", writer, context);
            }
            // Roles are written in a fixed order: project groups, then users, then messages.
            foreach (EntityIdentifier chatMessagesIdentifier in base.GetMarkedChildrenIdentifiers(entityIdentifier, "ChatMessages", context))
            {
                IEntityExporter childExporter = context.GetExporterInstance(chatMessagesIdentifier.Type);
                childExporter.Write(chatMessagesIdentifier, "ChatMessages", writer, context);
            }
        }
        
        /// Mark all dependencies for current entity  for a XMIExport.
        public override void MarkDependencies(Chat entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }
        
        /// Mark all children for current entity for a XMIExport.
        public override void MarkChildren(Chat entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Each child is first marked with its own children by its exporter, then recorded
            // under this chat's role so that WriteXmiObjectElements finds it later.
            foreach (EntityIdentifier chatProjectGroups in GetChildChatProjectGroupsIdentifiers(entity, context))
            {
                IEntityExporter childExporter = context.GetExporterInstance(chatProjectGroups.Type);
                childExporter.MarkForExportWithChildren(chatProjectGroups, context);
                this.AddMarkedChildEntity(entityIdentifier, "ChatProjectGroups", chatProjectGroups, context);
            }
            foreach (EntityIdentifier chatUsers in GetChildChatUsersIdentifiers(entity, context))
            {
                IEntityExporter childExporter = context.GetExporterInstance(chatUsers.Type);
                childExporter.MarkForExportWithChildren(chatUsers, context);
                this.AddMarkedChildEntity(entityIdentifier, "ChatUsers", chatUsers, context);
            }
            foreach (EntityIdentifier chatMessages in GetChildChatMessagesIdentifiers(entity, context))
            {
                IEntityExporter childExporter = context.GetExporterInstance(chatMessages.Type);
                childExporter.MarkForExportWithChildren(chatMessages, context);
                this.AddMarkedChildEntity(entityIdentifier, "ChatMessages", chatMessages, context);
            }
        }
        
        /// <summary>
        /// Returns the identifiers of the project groups to export, or an empty sequence when
        /// ExportChildEntities turns this relation off for the chat. The Where with a constant true
        /// keeps every element; children are excluded one by one by IgnoreChildByExport, keyed by
        /// the path "Chat.ChatProjectGroups" and the child's Id. For example, with three groups of
        /// which one is ignored, two identifiers are returned. The results are collected into a
        /// Collection straight away.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildChatProjectGroupsIdentifiers(Chat entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "ChatProjectGroups", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }
            var childEntities = entity.ChatProjectGroups.Where(childEntityInstance => true);
            var identifiersList = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
            foreach (ChatProjectGroup entityInstance in childEntities)
            {
                if (!context.IgnoreChildByExport("Chat.ChatProjectGroups", entityInstance.Id))
                {
                    // The identifier pairs the runtime type, which later selects the exporter,
                    // with the identifier EntityManager.GetIdentifier yields for this context.
                    var entityIdentifier = new EntityIdentifier(entityInstance.GetType(),
                        EntityManager.GetIdentifier(entityInstance, context));
                    identifiersList.Add(entityIdentifier);
                }
            }
            return identifiersList;
        }
        
        /// <summary>
        /// Uuid, Ouid and Cuid are each turned into text with XmlConvert.
        /// </summary>
        public override string GetUuid(Chat entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }
        
        /// <summary>
        /// Follows the same pattern as the project groups, applied to the ChatUsers relation with
        /// the ignore key "Chat.ChatUsers".
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildChatUsersIdentifiers(Chat entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "ChatUsers", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }
            var childEntities = entity.ChatUsers.Where(childEntityInstance => true);
            var identifiersList = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
            foreach (ChatUser entityInstance in childEntities)
            {
                if (!context.IgnoreChildByExport("Chat.ChatUsers", entityInstance.Id))
                {
                    var entityIdentifier = new EntityIdentifier(entityInstance.GetType(),
                        EntityManager.GetIdentifier(entityInstance, context));
                    identifiersList.Add(entityIdentifier);
                }
            }
            return identifiersList;
        }
        
        public override string GetOuid(Chat entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }
        
        /// <summary>
        /// Follows the same pattern again for messages, with the ignore key "Chat.ChatMessages".
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildChatMessagesIdentifiers(Chat entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "ChatMessages", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }
            var childEntities = entity.ChatMessages.Where(childEntityInstance => true);
            var identifiersList = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
            foreach (ChatMessage entityInstance in childEntities)
            {
                // The Id passed to the ignore check is read through the Message type, to which
                // each ChatMessage is cast.
                if (!context.IgnoreChildByExport("Chat.ChatMessages", ((Ixtevo.Objectif.Components.EntityComponent.Entities.Message)(entityInstance)).Id))
                {
                    var entityIdentifier = new EntityIdentifier(entityInstance.GetType(),
                        EntityManager.GetIdentifier(entityInstance, context));
                    identifiersList.Add(entityIdentifier);
                }
            }
            return identifiersList;
        }
        
        public override string GetCuid(Chat entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }
    }
}
