using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ProfilePropertyType"/>.
    /// </summary>
    public static class ProfilePropertyTypeRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ProfilePropertyTypeRevision GetLastRevision(this ProfilePropertyType entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ProfilePropertyTypeRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ProfilePropertyTypeRevision GetRevisionByRevisionPointId(this ProfilePropertyType entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ProfilePropertyTypeRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ProfilePropertyTypeRevision> GetDeletedEntities(this ProfilePropertyType entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ProfilePropertyTypeRevision>(session, projectUuid);
        }
    }
}
