using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="CostCenterResource"/>.
    /// </summary>
    public static class CostCenterResourceRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static CostCenterResourceRevision GetLastRevision(this CostCenterResource entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<CostCenterResourceRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static CostCenterResourceRevision GetRevisionByRevisionPointId(this CostCenterResource entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<CostCenterResourceRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<CostCenterResourceRevision> GetDeletedEntities(this CostCenterResource entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<CostCenterResourceRevision>(session, projectUuid);
        }
    }
}
