/*
 * Holds one constraint of a ClassExtensionPoint and is the item type of its Constraints list. It
 * has a kind, an optional IElement reference and a string value.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ClassExtensionPointConstraint
    {
        public ClassExtensionPointConstraint()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        /// <summary>
        /// This back-reference is not set by adding to the point's Constraints list, so callers set
        /// both sides.
        /// </summary>
        public virtual ClassExtensionPoint ClassExtensionPoint { get; set; }

        public virtual ClassExtensionPointConstraintKind Kind { get; set; }

        public virtual IElement Reference { get; set; }

        public virtual string Value { get; set; }
    }
}
