/*
 * Links two database users, AuthorizedDatabaseUser and AuthorizedForDatabaseUser, with two flags,
 * CanAccessEmployeePresence and CanEditEmployeeCalendar, both false on a new instance; both user
 * references start null.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class EmployeeDataAuthorization
    {
        public EmployeeDataAuthorization()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual bool Stub { get; set; }

        public virtual DatabaseUser AuthorizedDatabaseUser { get; set; }

        public virtual DatabaseUser AuthorizedForDatabaseUser { get; set; }

        public virtual bool CanAccessEmployeePresence { get; set; }

        public virtual bool CanEditEmployeeCalendar { get; set; }
    }
}
