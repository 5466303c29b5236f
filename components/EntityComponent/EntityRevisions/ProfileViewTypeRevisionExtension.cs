using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ProfileViewType"/>.
    /// </summary>
    public static class ProfileViewTypeRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ProfileViewTypeRevision GetLastRevision(this ProfileViewType entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ProfileViewTypeRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ProfileViewTypeRevision GetRevisionByRevisionPointId(this ProfileViewType entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ProfileViewTypeRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ProfileViewTypeRevision> GetDeletedEntities(this ProfileViewType entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ProfileViewTypeRevision>(session, projectUuid);
        }
    }
}
