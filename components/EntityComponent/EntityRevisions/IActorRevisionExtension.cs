using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IActor"/>.
    /// </summary>
    public static class IActorRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IActorRevision GetLastRevision(this IActor entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IActorRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IActorRevision GetRevisionByRevisionPointId(this IActor entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IActorRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IActorRevision> GetDeletedEntities(this IActor entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IActorRevision>(session, projectUuid);
        }
    }
}
