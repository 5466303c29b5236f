using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ProfileViewAttribute"/>.
    /// </summary>
    public static class ProfileViewAttributeRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ProfileViewAttributeRevision GetLastRevision(this ProfileViewAttribute entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ProfileViewAttributeRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ProfileViewAttributeRevision GetRevisionByRevisionPointId(this ProfileViewAttribute entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ProfileViewAttributeRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ProfileViewAttributeRevision> GetDeletedEntities(this ProfileViewAttribute entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ProfileViewAttributeRevision>(session, projectUuid);
        }
    }
}
