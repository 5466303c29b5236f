using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="GlobalSettingGroup"/>.
    /// </summary>
    public static class GlobalSettingGroupRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static GlobalSettingGroupRevision GetLastRevision(this GlobalSettingGroup entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<GlobalSettingGroupRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static GlobalSettingGroupRevision GetRevisionByRevisionPointId(this GlobalSettingGroup entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<GlobalSettingGroupRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<GlobalSettingGroupRevision> GetDeletedEntities(this GlobalSettingGroup entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<GlobalSettingGroupRevision>(session, projectUuid);
        }
    }
}
