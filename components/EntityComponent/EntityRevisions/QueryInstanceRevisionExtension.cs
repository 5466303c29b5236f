using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="QueryInstance"/>.
    /// </summary>
    public static class QueryInstanceRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static QueryInstanceRevision GetLastRevision(this QueryInstance entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<QueryInstanceRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static QueryInstanceRevision GetRevisionByRevisionPointId(this QueryInstance entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<QueryInstanceRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<QueryInstanceRevision> GetDeletedEntities(this QueryInstance entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<QueryInstanceRevision>(session, projectUuid);
        }
    }
}
