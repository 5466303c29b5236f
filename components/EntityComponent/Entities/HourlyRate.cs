/*
 * Internal and external hourly rates with an optional note, tied to any of project, project group,
 * project user, resource pool or user, and bounded by an optional validity period.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class HourlyRate
    {
        public HourlyRate()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual double ExternalHourlyRate { get; set; }

        public virtual double InternalHourlyRate { get; set; }

        public virtual string Note { get; set; }

        public virtual Project Project { get; set; }

        public virtual ProjectGroup ProjectGroup { get; set; }

        public virtual ProjectUser ProjectUser { get; set; }

        public virtual ResourcePool ResourcePool { get; set; }

        public virtual User User { get; set; }

        /// <summary>
        /// Both bounds are nullable, so a rate can be left open-ended at either end.
        /// </summary>
        public virtual DateTime? ValidFrom { get; set; }

        public virtual DateTime? ValidTo { get; set; }
    }
}
