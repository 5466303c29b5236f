/*
 * A named, described cost category of a Project that ActivityCost refers to through its
 * CostCategory property.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class CostCategory
    {
        public CostCategory()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual string Description { get; set; }

        /// <summary>
        /// Name and Description default to null, not to empty strings.
        /// </summary>
        public virtual string Name { get; set; }

        public virtual Project Project { get; set; }
    }
}
