/*
 * Weekday entry of a calendar, holding the time intervals that apply on that day.
 * WorkingDayTimeInterval points back here through its WorkingWeekday property.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class WorkingWeekday
    {
        public WorkingWeekday()
        {
            // Starts empty, so intervals can be added without a null check.
            WorkingDayTimeIntervals = new List<WorkingDayTimeInterval>();
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual Calendar Calendar { get; set; }

        public virtual Weekday Weekday { get; set; }

        public virtual IList<WorkingDayTimeInterval> WorkingDayTimeIntervals { get; set; }
    }
}
