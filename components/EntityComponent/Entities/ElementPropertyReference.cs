/*
 * Records that a property refers to another element at a long Position; the class checks neither
 * the order nor the uniqueness of positions.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ElementPropertyReference
    {
        public ElementPropertyReference()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual long Position { get; set; }

        public virtual IProperty Property { get; set; }

        public virtual IElement ReferencedElement { get; set; }
    }
}
