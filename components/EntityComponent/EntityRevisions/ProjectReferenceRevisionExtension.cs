using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ProjectReference"/>.
    /// </summary>
    public static class ProjectReferenceRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ProjectReferenceRevision GetLastRevision(this ProjectReference entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ProjectReferenceRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ProjectReferenceRevision GetRevisionByRevisionPointId(this ProjectReference entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ProjectReferenceRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ProjectReferenceRevision> GetDeletedEntities(this ProjectReference entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ProjectReferenceRevision>(session, projectUuid);
        }
    }
}
