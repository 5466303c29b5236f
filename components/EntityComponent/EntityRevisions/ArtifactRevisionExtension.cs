using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="Artifact"/>.
    /// </summary>
    public static class ArtifactRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ArtifactRevision GetLastRevision(this Artifact entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ArtifactRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ArtifactRevision GetRevisionByRevisionPointId(this Artifact entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ArtifactRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ArtifactRevision> GetDeletedEntities(this Artifact entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ArtifactRevision>(session, projectUuid);
        }
    }
}
