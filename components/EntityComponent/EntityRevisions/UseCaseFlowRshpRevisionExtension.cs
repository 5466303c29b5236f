using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="UseCaseFlowRshp"/>.
    /// </summary>
    public static class UseCaseFlowRshpRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static UseCaseFlowRshpRevision GetLastRevision(this UseCaseFlowRshp entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<UseCaseFlowRshpRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static UseCaseFlowRshpRevision GetRevisionByRevisionPointId(this UseCaseFlowRshp entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<UseCaseFlowRshpRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<UseCaseFlowRshpRevision> GetDeletedEntities(this UseCaseFlowRshp entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<UseCaseFlowRshpRevision>(session, projectUuid);
        }
    }
}
