/*
 * Holds an identity value for a stereotype, with organization and project parent references.
 * UniqueIdSettings holds the matching pattern, seed and increment.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class UniqueId
    {
        public UniqueId()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual bool Stub { get; set; }

        public virtual long IdentityValue { get; set; }

        public virtual Organization ParentAsOrganization { get; set; }

        public virtual Project ParentAsProject { get; set; }

        public virtual IStereoType StereoType { get; set; }
    }
}
