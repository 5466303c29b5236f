/*
 * Holds a planned working time for an Activity, together with offsets counted from its start and
 * from its finish.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ActivityResourceWorkingTime : IElement
    {
        public ActivityResourceWorkingTime()
        {
        }

        public virtual Activity Activity { get; set; }

        /// <summary>
        /// Both offsets are longs with no unit field of their own, unlike PlannedWorkingTime.
        /// </summary>
        public virtual long OffsetFromFinish { get; set; }

        public virtual long OffsetFromStart { get; set; }

        public virtual long PlannedWorkingTime { get; set; }

        public virtual TimeUnit PlannedWorkingTimeUnit { get; set; }
    }
}
