/*
 * Represents a chat with its messages, member users and member project groups, an icon, a name,
 * and flags for group and system chats.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class Chat
    {
        public Chat()
        {
            // All three lists start empty. ChatMessage, ChatUser and ChatProjectGroup each hold a
            // Chat back-reference that adding to these lists does not set.
            ChatMessages = new List<ChatMessage>();
            ChatProjectGroups = new List<ChatProjectGroup>();
            ChatUsers = new List<ChatUser>();
        }

        /// <summary>
        /// Unlike most entities here, Chat has no Version property.
        /// </summary>
        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual bool Stub { get; set; }

        public virtual byte[] ChatIcon { get; set; }

        public virtual IList<ChatMessage> ChatMessages { get; set; }

        public virtual IList<ChatProjectGroup> ChatProjectGroups { get; set; }

        public virtual IList<ChatUser> ChatUsers { get; set; }

        public virtual bool IsGroupChat { get; set; }

        public virtual bool IsSystemChat { get; set; }

        public virtual string Name { get; set; }
    }
}
