using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IAggregation"/>.
    /// </summary>
    public static class IAggregationRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IAggregationRevision GetLastRevision(this IAggregation entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IAggregationRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IAggregationRevision GetRevisionByRevisionPointId(this IAggregation entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IAggregationRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IAggregationRevision> GetDeletedEntities(this IAggregation entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IAggregationRevision>(session, projectUuid);
        }
    }
}
