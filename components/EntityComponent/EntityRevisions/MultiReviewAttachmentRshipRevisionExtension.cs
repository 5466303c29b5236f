using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="MultiReviewAttachmentRship"/>.
    /// </summary>
    public static class MultiReviewAttachmentRshipRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static MultiReviewAttachmentRshipRevision GetLastRevision(this MultiReviewAttachmentRship entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<MultiReviewAttachmentRshipRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static MultiReviewAttachmentRshipRevision GetRevisionByRevisionPointId(this MultiReviewAttachmentRship entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<MultiReviewAttachmentRshipRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<MultiReviewAttachmentRshipRevision> GetDeletedEntities(this MultiReviewAttachmentRship entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<MultiReviewAttachmentRshipRevision>(session, projectUuid);
        }
    }
}
