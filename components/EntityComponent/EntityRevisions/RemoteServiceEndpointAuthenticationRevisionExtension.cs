using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="RemoteServiceEndpointAuthentication"/>.
    /// </summary>
    public static class RemoteServiceEndpointAuthenticationRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static RemoteServiceEndpointAuthenticationRevision GetLastRevision(this RemoteServiceEndpointAuthentication entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<RemoteServiceEndpointAuthenticationRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static RemoteServiceEndpointAuthenticationRevision GetRevisionByRevisionPointId(this RemoteServiceEndpointAuthentication entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<RemoteServiceEndpointAuthenticationRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<RemoteServiceEndpointAuthenticationRevision> GetDeletedEntities(this RemoteServiceEndpointAuthentication entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<RemoteServiceEndpointAuthenticationRevision>(session, projectUuid);
        }
    }
}
