/*
 * Records one command by its CommandUuid as part of a ProfileComponent, holding a Guid rather than
 * a reference to an object, with its own Id, Version and Stub values.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ProfileCommandType
    {
        public ProfileCommandType()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual Guid CommandUuid { get; set; }

        public virtual ProfileComponent ProfileComponent { get; set; }
    }
}
