/*
 * Configures one stereotype inside a functional scope: the scope's access kind for it, whether the
 * parent's access kind is overridden, which commands are hidden and whether elements of the
 * stereotype may be created. It links back to its scope and to the stereotype.
 */
using System;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class FunctionalScopeStereotypeConfiguration
    {
        public FunctionalScopeStereotypeConfiguration()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual FunctionalScope FunctionalScope { get; set; }

        public virtual AccessKind FunctionalScopeAccessKind { get; set; }

        /// <summary>
        /// Starts as an empty string, so an unconfigured entry hides nothing.
        /// </summary>
        public virtual string HiddenCommands { get; set; } = string.Empty;

        public virtual bool IsParentAccessKindOverridden { get; set; }

        public virtual IStereoType StereoType { get; set; }

        public virtual bool StereotypeIsAvailableForCreatingElements { get; set; }
    }
}
