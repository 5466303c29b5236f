/*
 * Describes available working time in a TimeUnit and the working weekdays within an optional
 * validity window. It references a Project, a ProjectUser, a ResourcePoolUser and a User, any of
 * which may be null.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class Calendar
    {
        public Calendar()
        {
            // Starts empty, not null, so weekdays can be added right after construction.
            WorkingWeekdays = new List<WorkingWeekday>();
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual long AvailableWorkingTime { get; set; }

        public virtual TimeUnit AvailableWorkingTimeUnit { get; set; }

        /// <summary>
        /// A new calendar gets the zero-valued member of CalendarType.
        /// </summary>
        public virtual CalendarType CalendarType { get; set; }

        public virtual Project Project { get; set; }

        public virtual ProjectUser ProjectUser { get; set; }

        public virtual ResourcePoolUser ResourcePoolUser { get; set; }

        public virtual User User { get; set; }

        /// <summary>
        /// Both validity bounds are nullable, so code reading them must handle a missing start or
        /// end.
        /// </summary>
        public virtual DateTime? ValidFromDate { get; set; }

        public virtual DateTime? ValidToDate { get; set; }

        public virtual IList<WorkingWeekday> WorkingWeekdays { get; set; }
    }
}
