/*
 * Records one working-time entry of an Activity and is the item type of
 * Activity.ActivityWorkingTimes. It holds the time, internal and external costs, and the
 * ProjectUser it belongs to.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ActivityWorkingTime
    {
        public ActivityWorkingTime()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        /// <summary>
        /// This back-reference is not synced with the activity's list by this class.
        /// </summary>
        public virtual Activity Activity { get; set; }

        public virtual long ActualWorkingTime { get; set; }

        /// <summary>
        /// Nullable, so an entry can exist without a date.
        /// </summary>
        public virtual DateTime? DateValue { get; set; }

        public virtual double ExternalCosts { get; set; }

        public virtual double InternalCosts { get; set; }

        public virtual ProjectUser ProjectUser { get; set; }
    }
}
