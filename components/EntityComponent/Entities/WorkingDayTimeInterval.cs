/*
 * Time span from StartTime to EndTime with an interval type, linked to a WorkingDay and a
 * WorkingWeekday. Both of those keep lists of these intervals.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class WorkingDayTimeInterval
    {
        public WorkingDayTimeInterval()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        /// <summary>
        /// No check here that EndTime comes after StartTime.
        /// </summary>
        public virtual DateTime EndTime { get; set; }

        public virtual DateTime StartTime { get; set; }

        public virtual WorkingDay WorkingDay { get; set; }

        public virtual WorkingDayTimeIntervalType WorkingDayTimeIntervalType { get; set; }

        public virtual WorkingWeekday WorkingWeekday { get; set; }
    }
}
