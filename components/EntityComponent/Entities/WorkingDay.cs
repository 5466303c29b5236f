/*
 * Working-day entry over a date range, with user and project references, a working kind and type,
 * a description, an IsHolidayICalImport flag and its time intervals.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class WorkingDay
    {
        public WorkingDay()
        {
            // Starts empty, so intervals can be added straight away.
            WorkingDayTimeIntervals = new List<WorkingDayTimeInterval>();
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual string Description { get; set; }

        /// <summary>
        /// StartDate and EndDate are plain DateTime values; nothing here checks that the end does
        /// not come before the start.
        /// </summary>
        public virtual DateTime EndDate { get; set; }

        public virtual bool IsHolidayICalImport { get; set; }

        public virtual Project Project { get; set; }

        public virtual DateTime StartDate { get; set; }

        public virtual User User { get; set; }

        public virtual IList<WorkingDayTimeInterval> WorkingDayTimeIntervals { get; set; }

        public virtual WorkingKind WorkingKind { get; set; }

        public virtual WorkingType WorkingType { get; set; }
    }
}
