/*
 * Exports a ChatUser as one XMI element holding scalar attributes and a DatabaseUser reference id;
 * it writes no children or file streams. MarkDependencies ties the entry to its parent chat: it
 * marks the chat and registers this entry under the chat's "ChatUsers" role, which
 * ChatExport.WriteXmiObjectElements reads to write it among the chat's children. It also marks the
 * referenced database user as a separate object. The reference attribute is written under the same
 * ExportReferenceEntity check used when marking, so both phases agree on whether the user is
 * included.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.Xml;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    
    public partial class ChatUserExport
        : EntityExportBase<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ChatUser, ExportContext>
    {
        /// Write all XML-Attributes for current XMI-Object.
        public override void WriteXmiValueAttributes(ChatUser entity, XmlWriter writer, ExportContext context)
        {
            // ChatClearedDate is nullable and is written only when it has a value. XmlConvert
            // serializes it in UTC form with a trailing Z, so the stored instant does not depend
            // on the exporting machine's time zone.
            if (this.ExportProperty("ChatClearedDate", context))
            {
                if (entity.ChatClearedDate.HasValue)
                {
                    writer.WriteAttributeString("ChatClearedDate",
                        XmlConvert.ToString(entity.ChatClearedDate.Value, XmlDateTimeSerializationMode.Utc));
                }
            }
            if (this.ExportProperty("DatabaseUserFullName", context))
            {
                if (entity.DatabaseUserFullName != null)
                {
                    writer.WriteAttributeString("DatabaseUserFullName", entity.DatabaseUserFullName);
                }
            }
            if (this.ExportProperty("DatabaseUserInitials", context))
            {
                if (entity.DatabaseUserInitials != null)
                {
                    writer.WriteAttributeString("DatabaseUserInitials", entity.DatabaseUserInitials);
                }
            }
            // The photo bytes are Base64-encoded into the attribute value.
            if (this.ExportProperty("Photo", context))
            {
                if (entity.Photo != null)
                {
                    writer.WriteAttributeString("Photo", global::System.Convert.ToBase64String(entity.Photo));
                }
            }
            // HasChatDeleted is written on every call, as "true" or "false", with no
            // ExportProperty check.
            writer.WriteAttributeString("HasChatDeleted", XmlConvert.ToString(entity.HasChatDeleted));
        }
        
        /// Write all XML-Attributes for reference-ships from current XMI-Object.
        public override void WriteXmiReferenceAttributes(ChatUser entity, XmlWriter writer, ExportContext context)
        {
            
            // DatabaseUser
            if(this.ExportReferenceEntity(entity, "DatabaseUser", context))
            {
                if(entity.DatabaseUser != null)
                {
                    // Only the database user's XMI id is written here; the user itself is exported
                    // separately because MarkDependencies marks it.
                    writer.WriteAttributeString("DatabaseUser", context.DatabaseUserExportInstance.GetXmiId(entity.DatabaseUser, context));
                }
            }
        }
        
        /// Write all FileStream references for current XMI-Object.
        public override void WriteFileStreamReferences(ChatUser entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }
        
        /// Write all individual FileStreams
        public override void WriteFileStreams(ChatUser entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }
        
        /// Write all XML-elements and objects for child-relationships of current XMI-Object.
        public override void WriteXmiObjectElements(ChatUser entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }
        
        /// Mark all dependencies for current entity  for a XMIExport.
        public override void MarkDependencies(ChatUser entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // The chat is marked first, and this entry is then registered under the "ChatUsers"
            // role. That role string must match the one ChatExport.WriteXmiObjectElements reads.
            EntityIdentifier chatForChatUsersIdentifier = GetParentChatIdentifier(entity, context);
            entityIdentifier.HasParent = true;
            IEntityExporter chatExporter = context.GetExporterInstance(chatForChatUsersIdentifier.Type);
            chatExporter.MarkForExport(chatForChatUsersIdentifier, context);
            this.AddMarkedChildEntity(chatForChatUsersIdentifier, "ChatUsers", entityIdentifier, context);
            // DatabaseUser
            EntityIdentifier databaseUserIdentifier = GetAssociatedDatabaseUserIdentifier(entity, context);
            // A null identifier means the reference is excluded by ExportReferenceEntity or is
            // unset; in that case no user is marked.
            if(databaseUserIdentifier != null)
            {
                IEntityExporter referenceExporter = context.GetExporterInstance(databaseUserIdentifier.Type);
                referenceExporter.MarkForExport(databaseUserIdentifier, context);
            }
        }
        
        /// Mark all children for current entity for a XMIExport.
        public override void MarkChildren(ChatUser entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }
        
        /// <summary>
        /// Uuid, Ouid and Cuid are converted with XmlConvert, just as in ChatExport.
        /// </summary>
        public override string GetUuid(ChatUser entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }
        
        /// <summary>
        /// Returns the owning chat's identifier, built from its runtime type, or null when Chat is
        /// unset.
        /// </summary>
        private static EntityIdentifier GetParentChatIdentifier(ChatUser entity, ExportContext context)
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
        
        public override string GetOuid(ChatUser entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }
        
        /// <summary>
        /// Returns null when the DatabaseUser reference is excluded or empty; otherwise returns an
        /// identifier built from the user's runtime type and the identifier EntityManager gives for
        /// this context.
        /// </summary>
        private EntityIdentifier GetAssociatedDatabaseUserIdentifier(ChatUser entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "DatabaseUser", context))
            {
                return null;
            }
            var instance = entity.DatabaseUser;
            if(instance != null)
            {
                return new EntityIdentifier(instance.GetType(), EntityManager.GetIdentifier(instance, context));
            }
            return null;
        }
        
        public override string GetCuid(ChatUser entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }
    }
}
