using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="MultiReview"/>.
    /// </summary>
    public static class MultiReviewRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static MultiReviewRevision GetLastRevision(this MultiReview entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<MultiReviewRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static MultiReviewRevision GetRevisionByRevisionPointId(this MultiReview entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<MultiReviewRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<MultiReviewRevision> GetDeletedEntities(this MultiReview entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<MultiReviewRevision>(session, projectUuid);
        }
    }
}
