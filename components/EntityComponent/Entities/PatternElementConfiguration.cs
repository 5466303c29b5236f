/*
 * Configures one element of a Pattern: the element itself, a default target, a stereotype
 * restriction for that target, a label, a description and a position. It also has flags for a
 * read-only name and for excluding the element when the pattern is applied. Label and Description
 * start as empty strings, and nothing here enforces an ordering on Position.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class PatternElementConfiguration
    {
        public PatternElementConfiguration()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual IElement DefaultTargetElement { get; set; }

        public virtual string Description { get; set; } = string.Empty;

        public virtual bool ExcludeElementOnApplyPattern { get; set; }

        public virtual bool IsNameReadOnly { get; set; }

        public virtual string Label { get; set; } = string.Empty;

        public virtual Pattern Pattern { get; set; }

        public virtual IElement PatternElement { get; set; }

        public virtual long Position { get; set; }

        public virtual IStereoType StereotypeRestrictionForTargetElement { get; set; }
    }
}
