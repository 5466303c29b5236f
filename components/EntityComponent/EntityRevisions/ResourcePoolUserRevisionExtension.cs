using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ResourcePoolUser"/>.
    /// </summary>
    public static class ResourcePoolUserRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ResourcePoolUserRevision GetLastRevision(this ResourcePoolUser entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ResourcePoolUserRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ResourcePoolUserRevision GetRevisionByRevisionPointId(this ResourcePoolUser entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ResourcePoolUserRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ResourcePoolUserRevision> GetDeletedEntities(this ResourcePoolUser entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ResourcePoolUserRevision>(session, projectUuid);
        }
    }
}
