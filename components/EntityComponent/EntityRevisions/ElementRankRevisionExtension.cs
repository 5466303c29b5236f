using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ElementRank"/>.
    /// </summary>
    public static class ElementRankRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ElementRankRevision GetLastRevision(this ElementRank entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ElementRankRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ElementRankRevision GetRevisionByRevisionPointId(this ElementRank entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ElementRankRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ElementRankRevision> GetDeletedEntities(this ElementRank entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ElementRankRevision>(session, projectUuid);
        }
    }
}
