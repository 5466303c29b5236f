using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ActivityBudget"/>.
    /// </summary>
    public static class ActivityBudgetRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ActivityBudgetRevision GetLastRevision(this ActivityBudget entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ActivityBudgetRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ActivityBudgetRevision GetRevisionByRevisionPointId(this ActivityBudget entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ActivityBudgetRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ActivityBudgetRevision> GetDeletedEntities(this ActivityBudget entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ActivityBudgetRevision>(session, projectUuid);
        }
    }
}
