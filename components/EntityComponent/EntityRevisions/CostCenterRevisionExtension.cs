using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="CostCenter"/>.
    /// </summary>
    public static class CostCenterRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static CostCenterRevision GetLastRevision(this CostCenter entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<CostCenterRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static CostCenterRevision GetRevisionByRevisionPointId(this CostCenter entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<CostCenterRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<CostCenterRevision> GetDeletedEntities(this CostCenter entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<CostCenterRevision>(session, projectUuid);
        }
    }
}
