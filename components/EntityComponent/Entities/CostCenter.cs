/*
 * An IElement-based cost center with a short name, a disabled flag, a flag to assign users
 * automatically, and lists of resources and working-time entries.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class CostCenter : IElement
    {
        public CostCenter()
        {
            // Both lists start empty, not null.
            CostCenterResources = new List<CostCenterResource>();
            CostCenterWorkingTimes = new List<CostCenterWorkingTime>();
        }

        public virtual bool AssignUsersAutomatically { get; set; }

        public virtual IList<CostCenterResource> CostCenterResources { get; set; }

        public virtual IList<CostCenterWorkingTime> CostCenterWorkingTimes { get; set; }

        public virtual bool IsDisabled { get; set; }

        public virtual string ShortName { get; set; }
    }
}
