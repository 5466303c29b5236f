/*
 * Collects the login attempts of one database user.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class LoginAttemptHistory
    {
        public LoginAttemptHistory()
        {
            // Starts empty; adding an attempt here does not set that attempt's
            // LoginAttemptHistory, so both sides are assigned separately.
            LoginAttempts = new List<LoginAttempt>();
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual bool Stub { get; set; }

        public virtual DatabaseUser DatabaseUser { get; set; }

        public virtual IList<LoginAttempt> LoginAttempts { get; set; }
    }
}
