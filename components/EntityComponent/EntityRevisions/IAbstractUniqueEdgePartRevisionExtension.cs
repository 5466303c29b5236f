using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IAbstractUniqueEdgePart"/>.
    /// </summary>
    public static class IAbstractUniqueEdgePartRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IAbstractUniqueEdgePartRevision GetLastRevision(this IAbstractUniqueEdgePart entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IAbstractUniqueEdgePartRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IAbstractUniqueEdgePartRevision GetRevisionByRevisionPointId(this IAbstractUniqueEdgePart entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IAbstractUniqueEdgePartRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IAbstractUniqueEdgePartRevision> GetDeletedEntities(this IAbstractUniqueEdgePart entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IAbstractUniqueEdgePartRevision>(session, projectUuid);
        }
    }
}
