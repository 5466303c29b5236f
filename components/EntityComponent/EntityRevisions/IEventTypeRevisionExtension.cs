using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IEventType"/>.
    /// </summary>
    public static class IEventTypeRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IEventTypeRevision GetLastRevision(this IEventType entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IEventTypeRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IEventTypeRevision GetRevisionByRevisionPointId(this IEventType entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IEventTypeRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IEventTypeRevision> GetDeletedEntities(this IEventType entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IEventTypeRevision>(session, projectUuid);
        }
    }
}
