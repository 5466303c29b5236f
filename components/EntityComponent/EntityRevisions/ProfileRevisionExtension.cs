using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="Profile"/>.
    /// </summary>
    public static class ProfileRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ProfileRevision GetLastRevision(this Profile entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ProfileRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ProfileRevision GetRevisionByRevisionPointId(this Profile entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ProfileRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ProfileRevision> GetDeletedEntities(this Profile entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ProfileRevision>(session, projectUuid);
        }
    }
}
