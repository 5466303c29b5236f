using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ResourcePool"/>.
    /// </summary>
    public static class ResourcePoolRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ResourcePoolRevision GetLastRevision(this ResourcePool entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ResourcePoolRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ResourcePoolRevision GetRevisionByRevisionPointId(this ResourcePool entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ResourcePoolRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ResourcePoolRevision> GetDeletedEntities(this ResourcePool entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ResourcePoolRevision>(session, projectUuid);
        }
    }
}
