using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="Mailbox"/>.
    /// </summary>
    public static class MailboxRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static MailboxRevision GetLastRevision(this Mailbox entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<MailboxRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static MailboxRevision GetRevisionByRevisionPointId(this Mailbox entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<MailboxRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<MailboxRevision> GetDeletedEntities(this Mailbox entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<MailboxRevision>(session, projectUuid);
        }
    }
}
