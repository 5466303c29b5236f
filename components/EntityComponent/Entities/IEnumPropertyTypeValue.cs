/*
 * One selectable value of an enum property type, with a name, an icon and a position.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IEnumPropertyTypeValue
    {
        public IEnumPropertyTypeValue()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual byte[] Icon { get; set; }

        public virtual string Name { get; set; } = string.Empty;

        /// <summary>
        /// Points back to the owning type; adding this value to Parent.Values does not set it, and
        /// nothing here keeps Position in step with the order of that list.
        /// </summary>
        public virtual IEnumPropertyType Parent { get; set; }

        public virtual long Position { get; set; }

        /// <summary>True while the entity has not been saved yet (it has no database id).</summary>
        public virtual bool IsEntityTransient
        {
            get { return Id == 0; }
        }
    }
}
