/*
 * Settings for generated identifiers of a stereotype: a text pattern, a seed and an increment,
 * with the same organization and project parent references as UniqueId.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class UniqueIdSettings
    {
        public UniqueIdSettings()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual string IdentifierPattern { get; set; } = string.Empty;

        /// <summary>
        /// Neither seed nor increment is checked here, so zero or negative values are accepted by
        /// this class.
        /// </summary>
        public virtual long IdentityIncrement { get; set; }

        public virtual long IdentitySeed { get; set; }

        public virtual Organization ParentAsOrganization { get; set; }

        public virtual Project ParentAsProject { get; set; }

        public virtual IStereoType StereoType { get; set; }
    }
}
