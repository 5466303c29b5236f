/*
 * Links a DatabaseUser to a Chat and is the item type of Chat.ChatUsers. It keeps per-user state:
 * a cleared date, a deleted flag, and the user's name, initials and photo.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ChatUser
    {
        public ChatUser()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual bool Stub { get; set; }

        public virtual Chat Chat { get; set; }

        public virtual DateTime? ChatClearedDate { get; set; }

        public virtual DatabaseUser DatabaseUser { get; set; }

        /// <summary>
        /// Name, initials and photo are stored here as plain values, and nothing in this class
        /// refreshes them from DatabaseUser.
        /// </summary>
        public virtual string DatabaseUserFullName { get; set; }

        public virtual string DatabaseUserInitials { get; set; }

        public virtual bool HasChatDeleted { get; set; }

        public virtual byte[] Photo { get; set; }
    }
}
