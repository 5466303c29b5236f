/*
 * Carries one message's text, send date, notification reason and the recipients' notification
 * statuses. It also holds name, state, stereotype and owner strings kept beside a reference to a
 * shared element. The constructor creates an empty status list, so a new message can take statuses
 * at once.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class Message
    {
        public Message()
        {
            ReceivingUserMessageNotificationStatus = new List<ReceivingUserMessageNotificationStatus>();
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual bool Stub { get; set; }

        public virtual string Content { get; set; } = string.Empty;

        public virtual ReasonForSendingSystemNotification ReasonForSendingNotification { get; set; }

        public virtual IList<ReceivingUserMessageNotificationStatus> ReceivingUserMessageNotificationStatus { get; set; }

        public virtual DateTime SendDate { get; set; }

        public virtual IElement SharedElement { get; set; }

        public virtual string SharedElementCurrentStateName { get; set; }

        public virtual string SharedElementName { get; set; }

        public virtual string SharedElementOwnerName { get; set; }

        public virtual string SharedElementStereoTypeName { get; set; }

        public virtual string SharedElementTargetStateName { get; set; }

        /// <summary>
        /// Because this is nullable, a message can hold a shared element's Uuid while SharedElement
        /// itself is null, or carry neither.
        /// </summary>
        public virtual Guid? SharedElementUuid { get; set; }
    }
}
