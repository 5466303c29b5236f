/*
 * Keeps a password hash and a salt as byte arrays for a DatabaseUser, together with the
 * modification date; both arrays start as null.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class PasswordHistory
    {
        public PasswordHistory()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual bool Stub { get; set; }

        public virtual DatabaseUser DatabaseUser { get; set; }

        public virtual byte[] PasswordHash { get; set; }

        public virtual DateTime PasswordModificationDate { get; set; }

        public virtual byte[] PasswordSalt { get; set; }
    }
}
