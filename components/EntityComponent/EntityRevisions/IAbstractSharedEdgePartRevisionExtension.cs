using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IAbstractSharedEdgePart"/>.
    /// </summary>
    public static class IAbstractSharedEdgePartRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IAbstractSharedEdgePartRevision GetLastRevision(this IAbstractSharedEdgePart entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IAbstractSharedEdgePartRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IAbstractSharedEdgePartRevision GetRevisionByRevisionPointId(this IAbstractSharedEdgePart entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IAbstractSharedEdgePartRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IAbstractSharedEdgePartRevision> GetDeletedEntities(this IAbstractSharedEdgePart entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IAbstractSharedEdgePartRevision>(session, projectUuid);
        }
    }
}
