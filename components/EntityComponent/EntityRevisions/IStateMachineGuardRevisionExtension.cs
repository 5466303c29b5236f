using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IStateMachineGuard"/>.
    /// </summary>
    public static class IStateMachineGuardRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IStateMachineGuardRevision GetLastRevision(this IStateMachineGuard entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IStateMachineGuardRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IStateMachineGuardRevision GetRevisionByRevisionPointId(this IStateMachineGuard entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IStateMachineGuardRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IStateMachineGuardRevision> GetDeletedEntities(this IStateMachineGuard entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IStateMachineGuardRevision>(session, projectUuid);
        }
    }
}
