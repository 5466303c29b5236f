using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ProfileViewTypeExtension"/>.
    /// </summary>
    public static class ProfileViewTypeExtensionRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ProfileViewTypeExtensionRevision GetLastRevision(this ProfileViewTypeExtension entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ProfileViewTypeExtensionRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ProfileViewTypeExtensionRevision GetRevisionByRevisionPointId(this ProfileViewTypeExtension entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ProfileViewTypeExtensionRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ProfileViewTypeExtensionRevision> GetDeletedEntities(this ProfileViewTypeExtension entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ProfileViewTypeExtensionRevision>(session, projectUuid);
        }
    }
}
