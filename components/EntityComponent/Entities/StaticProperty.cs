/*
 * Named property of a stereotype, with flags for built-in, format and hidden.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class StaticProperty
    {
        public StaticProperty()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual bool IsBuildIn { get; set; }

        public virtual bool IsFormat { get; set; }

        public virtual bool IsHidden { get; set; }

        /// <summary>
        /// Name and ValueAsString start as empty strings, so a new instance never returns null for
        /// them until a caller assigns null.
        /// </summary>
        public virtual string Name { get; set; } = string.Empty;

        public virtual IStereoType Parent { get; set; }

        /// <summary>
        /// The value is kept only as text; this class stores no typed copy alongside it.
        /// </summary>
        public virtual string ValueAsString { get; set; } = string.Empty;
    }
}
