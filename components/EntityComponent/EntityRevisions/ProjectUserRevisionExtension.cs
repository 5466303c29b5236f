using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ProjectUser"/>.
    /// </summary>
    public static class ProjectUserRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ProjectUserRevision GetLastRevision(this ProjectUser entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ProjectUserRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ProjectUserRevision GetRevisionByRevisionPointId(this ProjectUser entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ProjectUserRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ProjectUserRevision> GetDeletedEntities(this ProjectUser entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ProjectUserRevision>(session, projectUuid);
        }
    }
}
