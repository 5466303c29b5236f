using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ProjectGroupProfileRshp"/>.
    /// </summary>
    public static class ProjectGroupProfileRshpRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ProjectGroupProfileRshpRevision GetLastRevision(this ProjectGroupProfileRshp entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ProjectGroupProfileRshpRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ProjectGroupProfileRshpRevision GetRevisionByRevisionPointId(this ProjectGroupProfileRshp entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ProjectGroupProfileRshpRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ProjectGroupProfileRshpRevision> GetDeletedEntities(this ProjectGroupProfileRshp entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ProjectGroupProfileRshpRevision>(session, projectUuid);
        }
    }
}
