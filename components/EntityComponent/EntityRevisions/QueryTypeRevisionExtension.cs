using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="QueryType"/>.
    /// </summary>
    public static class QueryTypeRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static QueryTypeRevision GetLastRevision(this QueryType entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<QueryTypeRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static QueryTypeRevision GetRevisionByRevisionPointId(this QueryType entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<QueryTypeRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<QueryTypeRevision> GetDeletedEntities(this QueryType entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<QueryTypeRevision>(session, projectUuid);
        }
    }
}
