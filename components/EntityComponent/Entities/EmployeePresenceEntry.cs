/*
 * One presence entry for a date, with from and to times, a break and actual working time stored as
 * long values, plus a note that starts empty.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class EmployeePresenceEntry
    {
        public EmployeePresenceEntry()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        /// <summary>
        /// Stored as a plain long that this class does not derive from TimeFrom, TimeTo and Break.
        /// </summary>
        public virtual long ActualWorkingTime { get; set; }

        public virtual long Break { get; set; }

        public virtual DateTime Date { get; set; }

        public virtual EmployeePresence EmployeePresence { get; set; }

        public virtual string Note { get; set; } = string.Empty;

        public virtual DateTime TimeFrom { get; set; }

        public virtual DateTime TimeTo { get; set; }
    }
}
