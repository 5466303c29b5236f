using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="GlobalSetting"/>.
    /// </summary>
    public static class GlobalSettingRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static GlobalSettingRevision GetLastRevision(this GlobalSetting entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<GlobalSettingRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static GlobalSettingRevision GetRevisionByRevisionPointId(this GlobalSetting entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<GlobalSettingRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<GlobalSettingRevision> GetDeletedEntities(this GlobalSetting entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<GlobalSettingRevision>(session, projectUuid);
        }
    }
}
