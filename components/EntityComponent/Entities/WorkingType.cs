/*
 * Named kind of working time with a colour, priority, default flag and working kind. WorkingDay
 * refers to one through its WorkingType property.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class WorkingType
    {
        public WorkingType()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual long Color { get; set; }

        public virtual string Description { get; set; }

        /// <summary>
        /// Nothing in this class keeps only one type marked as default.
        /// </summary>
        public virtual bool IsDefault { get; set; }

        public virtual string Name { get; set; } = string.Empty;

        public virtual long Priority { get; set; }

        public virtual WorkingKind WorkingKind { get; set; }
    }
}
