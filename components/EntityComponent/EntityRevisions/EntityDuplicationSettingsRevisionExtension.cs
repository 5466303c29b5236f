using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="EntityDuplicationSettings"/>.
    /// </summary>
    public static class EntityDuplicationSettingsRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static EntityDuplicationSettingsRevision GetLastRevision(this EntityDuplicationSettings entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<EntityDuplicationSettingsRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static EntityDuplicationSettingsRevision GetRevisionByRevisionPointId(this EntityDuplicationSettings entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<EntityDuplicationSettingsRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<EntityDuplicationSettingsRevision> GetDeletedEntities(this EntityDuplicationSettings entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<EntityDuplicationSettingsRevision>(session, projectUuid);
        }
    }
}
