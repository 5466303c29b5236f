using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IStateMachine"/>.
    /// </summary>
    public static class IStateMachineRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IStateMachineRevision GetLastRevision(this IStateMachine entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IStateMachineRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IStateMachineRevision GetRevisionByRevisionPointId(this IStateMachine entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IStateMachineRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IStateMachineRevision> GetDeletedEntities(this IStateMachine entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IStateMachineRevision>(session, projectUuid);
        }
    }
}
