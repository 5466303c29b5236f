using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ProjectGroupTransitionTypeAvailibility"/>.
    /// </summary>
    public static class ProjectGroupTransitionTypeAvailibilityRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ProjectGroupTransitionTypeAvailibilityRevision GetLastRevision(this ProjectGroupTransitionTypeAvailibility entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ProjectGroupTransitionTypeAvailibilityRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ProjectGroupTransitionTypeAvailibilityRevision GetRevisionByRevisionPointId(this ProjectGroupTransitionTypeAvailibility entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ProjectGroupTransitionTypeAvailibilityRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ProjectGroupTransitionTypeAvailibilityRevision> GetDeletedEntities(this ProjectGroupTransitionTypeAvailibility entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ProjectGroupTransitionTypeAvailibilityRevision>(session, projectUuid);
        }
    }
}
