using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IState"/>.
    /// </summary>
    public static class IStateRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IStateRevision GetLastRevision(this IState entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IStateRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IStateRevision GetRevisionByRevisionPointId(this IState entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IStateRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IStateRevision> GetDeletedEntities(this IState entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IStateRevision>(session, projectUuid);
        }
    }
}
