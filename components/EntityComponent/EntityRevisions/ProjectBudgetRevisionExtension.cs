using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ProjectBudget"/>.
    /// </summary>
    public static class ProjectBudgetRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ProjectBudgetRevision GetLastRevision(this ProjectBudget entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ProjectBudgetRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ProjectBudgetRevision GetRevisionByRevisionPointId(this ProjectBudget entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ProjectBudgetRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ProjectBudgetRevision> GetDeletedEntities(this ProjectBudget entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ProjectBudgetRevision>(session, projectUuid);
        }
    }
}
