using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="RemoteProject"/>.
    /// </summary>
    public static class RemoteProjectRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static RemoteProjectRevision GetLastRevision(this RemoteProject entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<RemoteProjectRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static RemoteProjectRevision GetRevisionByRevisionPointId(this RemoteProject entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<RemoteProjectRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<RemoteProjectRevision> GetDeletedEntities(this RemoteProject entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<RemoteProjectRevision>(session, projectUuid);
        }
    }
}
