using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="UniqueIdSettings"/>.
    /// </summary>
    public static class UniqueIdSettingsRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static UniqueIdSettingsRevision GetLastRevision(this UniqueIdSettings entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<UniqueIdSettingsRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static UniqueIdSettingsRevision GetRevisionByRevisionPointId(this UniqueIdSettings entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<UniqueIdSettingsRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<UniqueIdSettingsRevision> GetDeletedEntities(this UniqueIdSettings entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<UniqueIdSettingsRevision>(session, projectUuid);
        }
    }
}
