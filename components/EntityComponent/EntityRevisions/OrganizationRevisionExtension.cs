using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="Organization"/>.
    /// </summary>
    public static class OrganizationRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static OrganizationRevision GetLastRevision(this Organization entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<OrganizationRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static OrganizationRevision GetRevisionByRevisionPointId(this Organization entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<OrganizationRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<OrganizationRevision> GetDeletedEntities(this Organization entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<OrganizationRevision>(session, projectUuid);
        }
    }
}
