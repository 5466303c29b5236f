using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="MultiReviewComment"/>.
    /// </summary>
    public static class MultiReviewCommentRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static MultiReviewCommentRevision GetLastRevision(this MultiReviewComment entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<MultiReviewCommentRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static MultiReviewCommentRevision GetRevisionByRevisionPointId(this MultiReviewComment entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<MultiReviewCommentRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<MultiReviewCommentRevision> GetDeletedEntities(this MultiReviewComment entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<MultiReviewCommentRevision>(session, projectUuid);
        }
    }
}
