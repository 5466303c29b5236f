/*
 * Ties a database user to an observed element and an observed state;
 * DatabaseUser.ElementNotifications holds such entries, but this class does not link that list to
 * DatabaseUserToNotify.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ElementNotification
    {
        public ElementNotification()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual bool Stub { get; set; }

        public virtual DatabaseUser DatabaseUserToNotify { get; set; }

        public virtual IElement ObservedElement { get; set; }

        public virtual IState ObservedState { get; set; }
    }
}
