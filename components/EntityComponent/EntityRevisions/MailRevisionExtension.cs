using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="Mail"/>.
    /// </summary>
    public static class MailRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static MailRevision GetLastRevision(this Mail entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<MailRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static MailRevision GetRevisionByRevisionPointId(this Mail entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<MailRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<MailRevision> GetDeletedEntities(this Mail entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<MailRevision>(session, projectUuid);
        }
    }
}
