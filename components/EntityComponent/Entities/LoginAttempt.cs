/*
 * One login try, recording client address, machine name, client kind, time, whether it succeeded
 * and the history it belongs to.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class LoginAttempt
    {
        public LoginAttempt()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual bool Stub { get; set; }

        public virtual string ClientIpAddress { get; set; }

        public virtual LoginClientKind ClientKind { get; set; }

        public virtual string ClientMachineName { get; set; }

        /// <summary>
        /// Not nullable, so an unset time reads as DateTime.MinValue.
        /// </summary>
        public virtual DateTime LoginAttemptDateTime { get; set; }

        /// <summary>
        /// Set independently of the history's LoginAttempts list.
        /// </summary>
        public virtual LoginAttemptHistory LoginAttemptHistory { get; set; }

        public virtual bool WasLoginAttemptSuccessful { get; set; }
    }
}
