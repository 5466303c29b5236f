using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IStateElement"/>.
    /// </summary>
    public static class IStateElementRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IStateElementRevision GetLastRevision(this IStateElement entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IStateElementRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IStateElementRevision GetRevisionByRevisionPointId(this IStateElement entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IStateElementRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IStateElementRevision> GetDeletedEntities(this IStateElement entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IStateElementRevision>(session, projectUuid);
        }
    }
}
