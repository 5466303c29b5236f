using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="UserProfileRshp"/>.
    /// </summary>
    public static class UserProfileRshpRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static UserProfileRshpRevision GetLastRevision(this UserProfileRshp entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<UserProfileRshpRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static UserProfileRshpRevision GetRevisionByRevisionPointId(this UserProfileRshp entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<UserProfileRshpRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<UserProfileRshpRevision> GetDeletedEntities(this UserProfileRshp entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<UserProfileRshpRevision>(session, projectUuid);
        }
    }
}
