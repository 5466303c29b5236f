using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ArtifactRelationship"/>.
    /// </summary>
    public static class ArtifactRelationshipRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ArtifactRelationshipRevision GetLastRevision(this ArtifactRelationship entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ArtifactRelationshipRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ArtifactRelationshipRevision GetRevisionByRevisionPointId(this ArtifactRelationship entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ArtifactRelationshipRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ArtifactRelationshipRevision> GetDeletedEntities(this ArtifactRelationship entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ArtifactRelationshipRevision>(session, projectUuid);
        }
    }
}
