/*
 * One named value of a diagram element, with a nullable slot for each kind of value.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IDiagramElementProperty
    {
        public IDiagramElementProperty()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual IDiagramElement DiagramElement { get; set; }

        public virtual string PropertyName { get; set; } = string.Empty;

        /// <summary>
        /// The bool, double, long and string slots are independent, and nothing here ensures only
        /// one is filled, so a reader picks the slot it expects and may find null.
        /// </summary>
        public virtual bool? ValueAsBool { get; set; }

        public virtual double? ValueAsDouble { get; set; }

        public virtual long? ValueAsLong { get; set; }

        public virtual string ValueAsString { get; set; }
    }
}
