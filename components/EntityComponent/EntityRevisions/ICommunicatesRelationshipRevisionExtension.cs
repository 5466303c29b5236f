using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ICommunicatesRelationship"/>.
    /// </summary>
    public static class ICommunicatesRelationshipRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ICommunicatesRelationshipRevision GetLastRevision(this ICommunicatesRelationship entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ICommunicatesRelationshipRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ICommunicatesRelationshipRevision GetRevisionByRevisionPointId(this ICommunicatesRelationship entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ICommunicatesRelationshipRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ICommunicatesRelationshipRevision> GetDeletedEntities(this ICommunicatesRelationship entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ICommunicatesRelationshipRevision>(session, projectUuid);
        }
    }
}
