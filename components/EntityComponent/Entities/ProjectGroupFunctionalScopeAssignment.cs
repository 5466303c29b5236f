/*
 * Link entity that pairs one ProjectGroup with one FunctionalScope;
 * ProjectGroup.FunctionalScopeAssignments is the list typed to hold these.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ProjectGroupFunctionalScopeAssignment
    {
        public ProjectGroupFunctionalScopeAssignment()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual FunctionalScope FunctionalScope { get; set; }

        /// <summary>
        /// The group side of the pair, typed to the same class whose FunctionalScopeAssignments
        /// list holds this type.
        /// </summary>
        public virtual ProjectGroup ParentProjectGroup { get; set; }
    }
}
