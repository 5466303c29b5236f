using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IDependsRelationship"/>.
    /// </summary>
    public static class IDependsRelationshipRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IDependsRelationshipRevision GetLastRevision(this IDependsRelationship entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IDependsRelationshipRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IDependsRelationshipRevision GetRevisionByRevisionPointId(this IDependsRelationship entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IDependsRelationshipRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IDependsRelationshipRevision> GetDeletedEntities(this IDependsRelationship entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IDependsRelationshipRevision>(session, projectUuid);
        }
    }
}
