/*
 * Assigns a ResourcePool to a Project or to a ValueStream.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class AssignedResourcePool
    {
        public AssignedResourcePool()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        /// <summary>
        /// AssignedProject and AssignedValueStream are separate plain references, so either, both
        /// or neither may be set on an instance.
        /// </summary>
        public virtual Project AssignedProject { get; set; }

        public virtual ValueStream AssignedValueStream { get; set; }

        public virtual ResourcePool ResourcePool { get; set; }
    }
}
