using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ResourceRequest"/>.
    /// </summary>
    public static class ResourceRequestRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ResourceRequestRevision GetLastRevision(this ResourceRequest entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ResourceRequestRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ResourceRequestRevision GetRevisionByRevisionPointId(this ResourceRequest entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ResourceRequestRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ResourceRequestRevision> GetDeletedEntities(this ResourceRequest entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ResourceRequestRevision>(session, projectUuid);
        }
    }
}
