using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="StereotypeSettings"/>.
    /// </summary>
    public static class StereotypeSettingsRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static StereotypeSettingsRevision GetLastRevision(this StereotypeSettings entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<StereotypeSettingsRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static StereotypeSettingsRevision GetRevisionByRevisionPointId(this StereotypeSettings entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<StereotypeSettingsRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<StereotypeSettingsRevision> GetDeletedEntities(this StereotypeSettings entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<StereotypeSettingsRevision>(session, projectUuid);
        }
    }
}
