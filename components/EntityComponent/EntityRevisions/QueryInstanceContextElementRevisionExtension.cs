using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="QueryInstanceContextElement"/>.
    /// </summary>
    public static class QueryInstanceContextElementRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static QueryInstanceContextElementRevision GetLastRevision(this QueryInstanceContextElement entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<QueryInstanceContextElementRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static QueryInstanceContextElementRevision GetRevisionByRevisionPointId(this QueryInstanceContextElement entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<QueryInstanceContextElementRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<QueryInstanceContextElementRevision> GetDeletedEntities(this QueryInstanceContextElement entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<QueryInstanceContextElementRevision>(session, projectUuid);
        }
    }
}
