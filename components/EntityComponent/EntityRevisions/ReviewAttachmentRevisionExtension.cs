using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ReviewAttachment"/>.
    /// </summary>
    public static class ReviewAttachmentRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ReviewAttachmentRevision GetLastRevision(this ReviewAttachment entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ReviewAttachmentRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ReviewAttachmentRevision GetRevisionByRevisionPointId(this ReviewAttachment entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ReviewAttachmentRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ReviewAttachmentRevision> GetDeletedEntities(this ReviewAttachment entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ReviewAttachmentRevision>(session, projectUuid);
        }
    }
}
