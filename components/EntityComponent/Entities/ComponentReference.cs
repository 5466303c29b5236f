/*
 * Links an IPackage to a DevelopmentTemplate, a Patch, a Release and an Update, each a plain
 * reference that may be null.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ComponentReference
    {
        public ComponentReference()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        /// <summary>
        /// Carries Stub but no Version, unlike many entities here.
        /// </summary>
        public virtual bool Stub { get; set; }

        public virtual IPackage ComponentPackage { get; set; }

        public virtual DevelopmentTemplate DevelopmentTemplate { get; set; }

        public virtual Patch Patch { get; set; }

        public virtual Release Release { get; set; }

        public virtual Update Update { get; set; }
    }
}
