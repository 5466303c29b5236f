using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="QueryProperty"/>.
    /// </summary>
    public static class QueryPropertyRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static QueryPropertyRevision GetLastRevision(this QueryProperty entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<QueryPropertyRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static QueryPropertyRevision GetRevisionByRevisionPointId(this QueryProperty entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<QueryPropertyRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<QueryPropertyRevision> GetDeletedEntities(this QueryProperty entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<QueryPropertyRevision>(session, projectUuid);
        }
    }
}
