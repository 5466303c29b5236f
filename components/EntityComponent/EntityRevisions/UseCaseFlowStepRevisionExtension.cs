using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="UseCaseFlowStep"/>.
    /// </summary>
    public static class UseCaseFlowStepRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static UseCaseFlowStepRevision GetLastRevision(this UseCaseFlowStep entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<UseCaseFlowStepRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static UseCaseFlowStepRevision GetRevisionByRevisionPointId(this UseCaseFlowStep entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<UseCaseFlowStepRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<UseCaseFlowStepRevision> GetDeletedEntities(this UseCaseFlowStep entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<UseCaseFlowStepRevision>(session, projectUuid);
        }
    }
}
