/*
 * A named string entry belonging to an ICode, placed by Index and optionally hidden; it is not an
 * IElement and carries its own identity fields.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class INamedCode
    {
        public INamedCode()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual ICode Code { get; set; }

        public virtual long Index { get; set; }

        public virtual bool IsHidden { get; set; }

        public virtual string Name { get; set; } = string.Empty;

        /// <summary>
        /// Both Name and String start empty rather than null.
        /// </summary>
        public virtual string String { get; set; } = string.Empty;
    }
}
