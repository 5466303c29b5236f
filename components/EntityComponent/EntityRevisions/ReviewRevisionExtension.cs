using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="Review"/>.
    /// </summary>
    public static class ReviewRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ReviewRevision GetLastRevision(this Review entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ReviewRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ReviewRevision GetRevisionByRevisionPointId(this Review entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ReviewRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ReviewRevision> GetDeletedEntities(this Review entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ReviewRevision>(session, projectUuid);
        }
    }
}
