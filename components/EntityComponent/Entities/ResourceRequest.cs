/*
 * Request for capacity from a ResourcePool for a Project over an optional date range. It records
 * requested and confirmed work time, a probability, a description and the creating user.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ResourceRequest : IElement
    {
        public ResourceRequest()
        {
        }

        public virtual long ConfirmedWorkingTime { get; set; }

        public virtual User CreatingUser { get; set; }

        /// <summary>
        /// CreationDate is a string while DateFrom and DateTo are nullable DateTimes, so only the
        /// range is typed as dates.
        /// </summary>
        public virtual string CreationDate { get; set; }

        public virtual DateTime? DateFrom { get; set; }

        public virtual DateTime? DateTo { get; set; }

        public virtual string Parameter { get; set; }

        /// <summary>
        /// Probability, WorkTime and ConfirmedWorkingTime are whole-number longs; this class
        /// enforces no range or unit.
        /// </summary>
        public virtual long Probability { get; set; }

        public virtual Project Project { get; set; }

        public virtual string RequestDescription { get; set; }

        public virtual ResourcePool ResourcePool { get; set; }

        public virtual long WorkTime { get; set; }
    }
}
