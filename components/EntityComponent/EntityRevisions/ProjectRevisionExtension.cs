using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="Project"/>.
    /// </summary>
    public static class ProjectRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ProjectRevision GetLastRevision(this Project entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ProjectRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ProjectRevision GetRevisionByRevisionPointId(this Project entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ProjectRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ProjectRevision> GetDeletedEntities(this Project entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ProjectRevision>(session, projectUuid);
        }
    }
}
