/*
 * Link entity that pairs a ProjectGroup with an ITransitionType, using the same Id, Uuid, Ouid,
 * Cuid, Version and Stub properties as the other link entities.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ProjectGroupTransitionTypeAvailibility
    {
        public ProjectGroupTransitionTypeAvailibility()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual ProjectGroup ProjectGroup { get; set; }

        /// <summary>
        /// Typed to the interface, so any ITransitionType implementation can be referenced.
        /// </summary>
        public virtual ITransitionType TransitionType { get; set; }
    }
}
