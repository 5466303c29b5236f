using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ProjectGroup"/>.
    /// </summary>
    public static class ProjectGroupRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ProjectGroupRevision GetLastRevision(this ProjectGroup entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ProjectGroupRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ProjectGroupRevision GetRevisionByRevisionPointId(this ProjectGroup entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ProjectGroupRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ProjectGroupRevision> GetDeletedEntities(this ProjectGroup entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ProjectGroupRevision>(session, projectUuid);
        }
    }
}
