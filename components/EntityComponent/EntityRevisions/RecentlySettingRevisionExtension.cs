using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="RecentlySetting"/>.
    /// </summary>
    public static class RecentlySettingRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static RecentlySettingRevision GetLastRevision(this RecentlySetting entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<RecentlySettingRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static RecentlySettingRevision GetRevisionByRevisionPointId(this RecentlySetting entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<RecentlySettingRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<RecentlySettingRevision> GetDeletedEntities(this RecentlySetting entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<RecentlySettingRevision>(session, projectUuid);
        }
    }
}
