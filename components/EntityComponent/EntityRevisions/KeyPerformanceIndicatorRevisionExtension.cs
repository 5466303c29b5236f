using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="KeyPerformanceIndicator"/>.
    /// </summary>
    public static class KeyPerformanceIndicatorRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static KeyPerformanceIndicatorRevision GetLastRevision(this KeyPerformanceIndicator entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<KeyPerformanceIndicatorRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static KeyPerformanceIndicatorRevision GetRevisionByRevisionPointId(this KeyPerformanceIndicator entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<KeyPerformanceIndicatorRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<KeyPerformanceIndicatorRevision> GetDeletedEntities(this KeyPerformanceIndicator entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<KeyPerformanceIndicatorRevision>(session, projectUuid);
        }
    }
}
