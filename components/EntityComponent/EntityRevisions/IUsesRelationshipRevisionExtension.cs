using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IUsesRelationship"/>.
    /// </summary>
    public static class IUsesRelationshipRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IUsesRelationshipRevision GetLastRevision(this IUsesRelationship entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IUsesRelationshipRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IUsesRelationshipRevision GetRevisionByRevisionPointId(this IUsesRelationship entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IUsesRelationshipRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IUsesRelationshipRevision> GetDeletedEntities(this IUsesRelationship entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IUsesRelationshipRevision>(session, projectUuid);
        }
    }
}
