using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ActivityCost"/>.
    /// </summary>
    public static class ActivityCostRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ActivityCostRevision GetLastRevision(this ActivityCost entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ActivityCostRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ActivityCostRevision GetRevisionByRevisionPointId(this ActivityCost entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ActivityCostRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ActivityCostRevision> GetDeletedEntities(this ActivityCost entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ActivityCostRevision>(session, projectUuid);
        }
    }
}
