/*
 * Per-recipient status of a Message, holding separate received, read and externally-notified flags
 * for one DatabaseUser.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ReceivingUserMessageNotificationStatus
    {
        public ReceivingUserMessageNotificationStatus()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual bool Stub { get; set; }

        public virtual Message Message { get; set; }

        public virtual DatabaseUser ReceivedByUser { get; set; }

        /// <summary>
        /// The three flags are independent bools that all start false; nothing here keeps them
        /// consistent, so for example WasRead true with WasReceived false is allowed.
        /// </summary>
        public virtual bool WasNotifiedExternally { get; set; }

        public virtual bool WasRead { get; set; }

        public virtual bool WasReceived { get; set; }
    }
}
