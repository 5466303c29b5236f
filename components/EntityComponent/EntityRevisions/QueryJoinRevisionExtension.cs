using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="QueryJoin"/>.
    /// </summary>
    public static class QueryJoinRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static QueryJoinRevision GetLastRevision(this QueryJoin entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<QueryJoinRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static QueryJoinRevision GetRevisionByRevisionPointId(this QueryJoin entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<QueryJoinRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<QueryJoinRevision> GetDeletedEntities(this QueryJoin entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<QueryJoinRevision>(session, projectUuid);
        }
    }
}
