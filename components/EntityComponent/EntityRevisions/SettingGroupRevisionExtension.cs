using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="SettingGroup"/>.
    /// </summary>
    public static class SettingGroupRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static SettingGroupRevision GetLastRevision(this SettingGroup entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<SettingGroupRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static SettingGroupRevision GetRevisionByRevisionPointId(this SettingGroup entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<SettingGroupRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<SettingGroupRevision> GetDeletedEntities(this SettingGroup entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<SettingGroupRevision>(session, projectUuid);
        }
    }
}
