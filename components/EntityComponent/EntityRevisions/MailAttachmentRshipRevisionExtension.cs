using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="MailAttachmentRship"/>.
    /// </summary>
    public static class MailAttachmentRshipRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static MailAttachmentRshipRevision GetLastRevision(this MailAttachmentRship entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<MailAttachmentRshipRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static MailAttachmentRshipRevision GetRevisionByRevisionPointId(this MailAttachmentRship entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<MailAttachmentRshipRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<MailAttachmentRshipRevision> GetDeletedEntities(this MailAttachmentRship entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<MailAttachmentRshipRevision>(session, projectUuid);
        }
    }
}
