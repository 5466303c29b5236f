/*
 * Entity record that ties a numeric budget to a project and a value stream, with an optional
 * validity window. Every member is a virtual auto-property with no logic.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ProjectBudget
    {
        public ProjectBudget()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual double Budget { get; set; }

        public virtual Project Project { get; set; }

        /// <summary>
        /// Both bounds are nullable, and nothing in this class checks that ValidFrom comes before
        /// ValidTo.
        /// </summary>
        public virtual DateTime? ValidFrom { get; set; }

        public virtual DateTime? ValidTo { get; set; }

        public virtual ValueStream ValueStream { get; set; }
    }
}
