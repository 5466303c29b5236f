/*
 * Grants an access kind on an element to a project group, project user, user or access token; the
 * class does not check which of these holders are set.
 */
using System;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ElementHierarchyAccess
    {
        public ElementHierarchyAccess()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual bool Stub { get; set; }

        public virtual AccessToken AccessToken { get; set; }

        public virtual IElement Element { get; set; }

        public virtual AccessKind ElementHierarchyAccessKind { get; set; }

        public virtual ProjectGroup ProjectGroup { get; set; }

        public virtual ProjectUser ProjectUser { get; set; }

        public virtual User User { get; set; }

        /// <summary>True while the entity has not been saved yet (it has no database id).</summary>
        public virtual bool IsEntityTransient
        {
            // A new instance has Id 0, so this returns true; once Id is assigned, for example 42,
            // it returns false, and a negative Id also counts as not transient.
            get { return Id == 0; }
        }
    }
}
