/*
 * Links a view group to a user and a project user with a hidden flag. User keeps its list of these
 * in ViewGroupUserRelationships.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ViewGroupUserRelationship
    {
        public ViewGroupUserRelationship()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual bool IsHidden { get; set; }

        public virtual ProjectUser ProjectUser { get; set; }

        public virtual User User { get; set; }

        public virtual ViewGroup ViewGroup { get; set; }
    }
}
