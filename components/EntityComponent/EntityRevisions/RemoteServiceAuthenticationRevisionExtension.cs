using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="RemoteServiceAuthentication"/>.
    /// </summary>
    public static class RemoteServiceAuthenticationRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static RemoteServiceAuthenticationRevision GetLastRevision(this RemoteServiceAuthentication entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<RemoteServiceAuthenticationRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static RemoteServiceAuthenticationRevision GetRevisionByRevisionPointId(this RemoteServiceAuthentication entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<RemoteServiceAuthenticationRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<RemoteServiceAuthenticationRevision> GetDeletedEntities(this RemoteServiceAuthentication entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<RemoteServiceAuthenticationRevision>(session, projectUuid);
        }
    }
}
