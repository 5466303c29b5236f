/*
 * Holidays of one year for a geographical region, kept as one text value in HolidaysAsICal rather
 * than as separate day entries.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class YearlyHolidays
    {
        public YearlyHolidays()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual GeographicalRegion GeographicalRegion { get; set; }

        public virtual string HolidaysAsICal { get; set; }

        /// <summary>
        /// A plain int, with no range check.
        /// </summary>
        public virtual int Year { get; set; }
    }
}
