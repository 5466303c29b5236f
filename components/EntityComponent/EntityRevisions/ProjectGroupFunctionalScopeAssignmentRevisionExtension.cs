using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ProjectGroupFunctionalScopeAssignment"/>.
    /// </summary>
    public static class ProjectGroupFunctionalScopeAssignmentRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ProjectGroupFunctionalScopeAssignmentRevision GetLastRevision(this ProjectGroupFunctionalScopeAssignment entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ProjectGroupFunctionalScopeAssignmentRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ProjectGroupFunctionalScopeAssignmentRevision GetRevisionByRevisionPointId(this ProjectGroupFunctionalScopeAssignment entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ProjectGroupFunctionalScopeAssignmentRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ProjectGroupFunctionalScopeAssignmentRevision> GetDeletedEntities(this ProjectGroupFunctionalScopeAssignment entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ProjectGroupFunctionalScopeAssignmentRevision>(session, projectUuid);
        }
    }
}
