/*
 * Records a lock on an element by its ElementId, together with the locking user's UserId and
 * UserName; it holds plain ids, not references to the element or user objects.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ElementLock
    {
        public ElementLock()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual long ElementId { get; set; }

        public virtual long UserId { get; set; }

        public virtual string UserName { get; set; } = string.Empty;
    }
}
