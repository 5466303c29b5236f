/*
 * Holds a database user's presence record as a list of EmployeePresenceEntry items, empty on a new
 * instance; each entry points back through its own EmployeePresence property, which adding to this
 * list does not set.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class EmployeePresence
    {
        public EmployeePresence()
        {
            EmployeePresenceEntries = new List<EmployeePresenceEntry>();
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual DatabaseUser DatabaseUser { get; set; }

        public virtual IList<EmployeePresenceEntry> EmployeePresenceEntries { get; set; }
    }
}
