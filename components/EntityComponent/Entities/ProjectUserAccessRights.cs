/*
 * Access-rights record attached to a ProjectUser that carries a single permission flag; unlike
 * several sibling entities, it has no Version property.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ProjectUserAccessRights
    {
        public ProjectUserAccessRights()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual bool Stub { get; set; }

        /// <summary>
        /// A plain bool, so it is false on a new instance until set.
        /// </summary>
        public virtual bool CanViewTimeRecordingReporting { get; set; }

        public virtual ProjectUser ProjectUser { get; set; }
    }
}
