using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ProfileStereoType"/>.
    /// </summary>
    public static class ProfileStereoTypeRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ProfileStereoTypeRevision GetLastRevision(this ProfileStereoType entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ProfileStereoTypeRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ProfileStereoTypeRevision GetRevisionByRevisionPointId(this ProfileStereoType entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ProfileStereoTypeRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ProfileStereoTypeRevision> GetDeletedEntities(this ProfileStereoType entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ProfileStereoTypeRevision>(session, projectUuid);
        }
    }
}
