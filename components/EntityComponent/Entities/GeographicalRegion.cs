/*
 * Region with a culture, a name, an optional web service URL and its yearly holidays, plus the
 * shared identity fields.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class GeographicalRegion
    {
        public GeographicalRegion()
        {
            // Created here so that a new region never has a null holiday list; Culture and Name
            // likewise start empty instead of null.
            YearlyHolidays = new List<YearlyHolidays>();
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual string Culture { get; set; } = string.Empty;

        public virtual string DefaultWebserviceAccessUrl { get; set; }

        public virtual string Name { get; set; } = string.Empty;

        public virtual IList<YearlyHolidays> YearlyHolidays { get; set; }
    }
}
