/*
 * Stores a relative rank for one element as a long; the class gives the value no range and does
 * not compare ranks.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ElementRank
    {
        public ElementRank()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual IElement Element { get; set; }

        public virtual long RelativeRank { get; set; }
    }
}
