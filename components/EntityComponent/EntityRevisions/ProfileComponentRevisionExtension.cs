using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ProfileComponent"/>.
    /// </summary>
    public static class ProfileComponentRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ProfileComponentRevision GetLastRevision(this ProfileComponent entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ProfileComponentRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ProfileComponentRevision GetRevisionByRevisionPointId(this ProfileComponent entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ProfileComponentRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ProfileComponentRevision> GetDeletedEntities(this ProfileComponent entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ProfileComponentRevision>(session, projectUuid);
        }
    }
}
