using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="UseCaseFlow"/>.
    /// </summary>
    public static class UseCaseFlowRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static UseCaseFlowRevision GetLastRevision(this UseCaseFlow entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<UseCaseFlowRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static UseCaseFlowRevision GetRevisionByRevisionPointId(this UseCaseFlow entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<UseCaseFlowRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<UseCaseFlowRevision> GetDeletedEntities(this UseCaseFlow entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<UseCaseFlowRevision>(session, projectUuid);
        }
    }
}
