using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="CostCategory"/>.
    /// </summary>
    public static class CostCategoryRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static CostCategoryRevision GetLastRevision(this CostCategory entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<CostCategoryRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static CostCategoryRevision GetRevisionByRevisionPointId(this CostCategory entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<CostCategoryRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<CostCategoryRevision> GetDeletedEntities(this CostCategory entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<CostCategoryRevision>(session, projectUuid);
        }
    }
}
