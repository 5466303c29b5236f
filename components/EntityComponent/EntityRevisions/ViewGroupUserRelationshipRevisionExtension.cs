using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ViewGroupUserRelationship"/>.
    /// </summary>
    public static class ViewGroupUserRelationshipRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ViewGroupUserRelationshipRevision GetLastRevision(this ViewGroupUserRelationship entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ViewGroupUserRelationshipRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ViewGroupUserRelationshipRevision GetRevisionByRevisionPointId(this ViewGroupUserRelationship entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ViewGroupUserRelationshipRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ViewGroupUserRelationshipRevision> GetDeletedEntities(this ViewGroupUserRelationship entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ViewGroupUserRelationshipRevision>(session, projectUuid);
        }
    }
}
