using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public static class OrganizationExtensions
    {
        /// <summary>
        /// The ids of the organization, of its child organizations at every depth and of the
        /// projects of all of them.
        /// </summary>
        public static List<long> GetOrganizationAndProjectIds(this Organization organization)
        {
            var ids = new List<long>();
            AddOrganizationAndProjectIds(organization, ids);
            return ids;
        }

        private static void AddOrganizationAndProjectIds(Organization organization, List<long> ids)
        {
            ids.Add(organization.Id);
            foreach (Project project in organization.Projects)
            {
                ids.Add(project.Id);
            }

            foreach (Organization childOrganization in organization.ChildOrganizations)
            {
                AddOrganizationAndProjectIds(childOrganization, ids);
            }
        }
    }
}
