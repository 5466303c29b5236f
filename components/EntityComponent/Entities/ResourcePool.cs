/*
 * Resource pool element with hourly rates, created as an empty list, and two numeric fields,
 * OrgUnitRecursive and ResourcePoolType, stored as plain longs.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ResourcePool : IElement
    {
        public ResourcePool()
        {
            HourlyRates = new List<HourlyRate>();
        }

        public virtual IList<HourlyRate> HourlyRates { get; set; }

        public virtual long OrgUnitRecursive { get; set; }

        public virtual long ResourcePoolType { get; set; }
    }
}
