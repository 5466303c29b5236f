using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ProfileCommandType"/>.
    /// </summary>
    public static class ProfileCommandTypeRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ProfileCommandTypeRevision GetLastRevision(this ProfileCommandType entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ProfileCommandTypeRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ProfileCommandTypeRevision GetRevisionByRevisionPointId(this ProfileCommandType entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ProfileCommandTypeRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ProfileCommandTypeRevision> GetDeletedEntities(this ProfileCommandType entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ProfileCommandTypeRevision>(session, projectUuid);
        }
    }
}
