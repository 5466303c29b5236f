/*
 * Holds the planned working time of a resource, split into a total, a first-day amount and a
 * last-day amount. It also stores remaining time and planned internal and external cost totals. It
 * refers to a Project, a ProjectGroup, a ProjectUser and a ResourceRequest, any of which may be
 * null.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ActivityResource : IElement
    {
        public ActivityResource()
        {
        }

        /// <summary>
        /// PlannedWorkingTime and RemainingWorkingTime each have their own TimeUnit field, so they
        /// may differ and need converting before they are combined. TotalPlannedWorkingTime and the
        /// first-day and last-day amounts have no unit field.
        /// </summary>
        public virtual long PlannedWorkingTime { get; set; }

        public virtual long PlannedWorkingTimeOnFirstDay { get; set; }

        public virtual long PlannedWorkingTimeOnLastDay { get; set; }

        public virtual TimeUnit PlannedWorkingTimeUnit { get; set; }

        public virtual Project Project { get; set; }

        public virtual ProjectGroup ProjectGroup { get; set; }

        public virtual ProjectUser ProjectUser { get; set; }

        public virtual long RemainingWorkingTime { get; set; }

        public virtual TimeUnit RemainingWorkingTimeUnit { get; set; }

        public virtual ResourceRequest ResourceRequest { get; set; }

        public virtual double TotalExternalPersonalPlannedCosts { get; set; }

        public virtual double TotalInternalPersonalPlannedCosts { get; set; }

        public virtual long TotalPlannedWorkingTime { get; set; }
    }
}
