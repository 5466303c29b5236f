using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IStateMachineAction"/>.
    /// </summary>
    public static class IStateMachineActionRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IStateMachineActionRevision GetLastRevision(this IStateMachineAction entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IStateMachineActionRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IStateMachineActionRevision GetRevisionByRevisionPointId(this IStateMachineAction entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IStateMachineActionRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IStateMachineActionRevision> GetDeletedEntities(this IStateMachineAction entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IStateMachineActionRevision>(session, projectUuid);
        }
    }
}
