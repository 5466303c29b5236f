using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="StereoTypeAggregation"/>.
    /// </summary>
    public static class StereoTypeAggregationRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static StereoTypeAggregationRevision GetLastRevision(this StereoTypeAggregation entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<StereoTypeAggregationRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static StereoTypeAggregationRevision GetRevisionByRevisionPointId(this StereoTypeAggregation entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<StereoTypeAggregationRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<StereoTypeAggregationRevision> GetDeletedEntities(this StereoTypeAggregation entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<StereoTypeAggregationRevision>(session, projectUuid);
        }
    }
}
