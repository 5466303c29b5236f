using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="CostCenterWorkingTime"/>.
    /// </summary>
    public static class CostCenterWorkingTimeRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static CostCenterWorkingTimeRevision GetLastRevision(this CostCenterWorkingTime entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<CostCenterWorkingTimeRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static CostCenterWorkingTimeRevision GetRevisionByRevisionPointId(this CostCenterWorkingTime entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<CostCenterWorkingTimeRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<CostCenterWorkingTimeRevision> GetDeletedEntities(this CostCenterWorkingTime entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<CostCenterWorkingTimeRevision>(session, projectUuid);
        }
    }
}
