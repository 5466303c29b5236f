using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="QueryInstanceReference"/>.
    /// </summary>
    public static class QueryInstanceReferenceRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static QueryInstanceReferenceRevision GetLastRevision(this QueryInstanceReference entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<QueryInstanceReferenceRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static QueryInstanceReferenceRevision GetRevisionByRevisionPointId(this QueryInstanceReference entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<QueryInstanceReferenceRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<QueryInstanceReferenceRevision> GetDeletedEntities(this QueryInstanceReference entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<QueryInstanceReferenceRevision>(session, projectUuid);
        }
    }
}
