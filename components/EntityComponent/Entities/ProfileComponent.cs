/*
 * Records a component by its ComponentUuid inside a Profile. It has an active flag and five lists
 * that name commands, view attributes, view types, view type compositions and view type extensions
 * by Guid. The constructor starts all five lists empty. Each listed type points back through its
 * ProfileComponent property, which adding to a list does not set. IsActive starts as false, so a
 * new component is inactive until it is set.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ProfileComponent
    {
        public ProfileComponent()
        {
            ProfileCommandTypes = new List<ProfileCommandType>();
            ProfileViewAttributes = new List<ProfileViewAttribute>();
            ProfileViewTypeCompositions = new List<ProfileViewTypeComposition>();
            ProfileViewTypeExtensions = new List<ProfileViewTypeExtension>();
            ProfileViewTypes = new List<ProfileViewType>();
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual Guid ComponentUuid { get; set; }

        public virtual bool IsActive { get; set; }

        public virtual Profile Profile { get; set; }

        public virtual IList<ProfileCommandType> ProfileCommandTypes { get; set; }

        public virtual IList<ProfileViewAttribute> ProfileViewAttributes { get; set; }

        public virtual IList<ProfileViewTypeComposition> ProfileViewTypeCompositions { get; set; }

        public virtual IList<ProfileViewTypeExtension> ProfileViewTypeExtensions { get; set; }

        public virtual IList<ProfileViewType> ProfileViewTypes { get; set; }
    }
}
