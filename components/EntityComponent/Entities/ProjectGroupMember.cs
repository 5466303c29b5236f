/*
 * Membership entity within an owning ProjectGroup, with separate references for a member group and
 * a member user, plus a default-role flag, a role weight and a relative availability.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ProjectGroupMember
    {
        public ProjectGroupMember()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual bool IsDefaultRoleMembership { get; set; }

        public virtual ProjectGroup MemberProjectGroup { get; set; }

        public virtual ProjectUser MemberProjectUser { get; set; }

        public virtual ProjectGroup ProjectGroup { get; set; }

        /// <summary>
        /// A double here, while ResourcePoolUser.RelativeAvailability is a long, so values move
        /// between the two only through conversion.
        /// </summary>
        public virtual double RelativeAvailability { get; set; }

        public virtual long RoleWeight { get; set; }
    }
}
