using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public static class AccessRightExtensions
    {
        /// <summary>
        /// True when the access right names no project group, project user or user, so it
        /// applies to all users.
        /// </summary>
        public static bool IsAllUsersRight(this ElementHierarchyAccess access)
        {
            return access.ProjectGroup == null && access.ProjectUser == null && access.User == null;
        }

        /// <summary>
        /// True when the access right names no project group or project user, so it applies to
        /// all users.
        /// </summary>
        public static bool IsAllUsersRight(this StateAccess access)
        {
            return access.ProjectGroup == null && access.ProjectUser == null;
        }
    }
}
