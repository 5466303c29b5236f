using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ReviewCommentRship"/>.
    /// </summary>
    public static class ReviewCommentRshipRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ReviewCommentRshipRevision GetLastRevision(this ReviewCommentRship entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ReviewCommentRshipRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ReviewCommentRshipRevision GetRevisionByRevisionPointId(this ReviewCommentRship entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ReviewCommentRshipRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ReviewCommentRshipRevision> GetDeletedEntities(this ReviewCommentRship entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ReviewCommentRshipRevision>(session, projectUuid);
        }
    }
}
