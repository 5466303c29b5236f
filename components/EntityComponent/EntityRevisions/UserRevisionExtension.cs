using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="User"/>.
    /// </summary>
    public static class UserRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static UserRevision GetLastRevision(this User entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<UserRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static UserRevision GetRevisionByRevisionPointId(this User entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<UserRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<UserRevision> GetDeletedEntities(this User entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<UserRevision>(session, projectUuid);
        }
    }
}
