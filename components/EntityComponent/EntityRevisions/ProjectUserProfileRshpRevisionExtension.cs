using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ProjectUserProfileRshp"/>.
    /// </summary>
    public static class ProjectUserProfileRshpRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ProjectUserProfileRshpRevision GetLastRevision(this ProjectUserProfileRshp entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ProjectUserProfileRshpRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ProjectUserProfileRshpRevision GetRevisionByRevisionPointId(this ProjectUserProfileRshp entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ProjectUserProfileRshpRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ProjectUserProfileRshpRevision> GetDeletedEntities(this ProjectUserProfileRshp entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ProjectUserProfileRshpRevision>(session, projectUuid);
        }
    }
}
