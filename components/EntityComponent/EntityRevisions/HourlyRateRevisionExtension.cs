using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="HourlyRate"/>.
    /// </summary>
    public static class HourlyRateRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static HourlyRateRevision GetLastRevision(this HourlyRate entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<HourlyRateRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static HourlyRateRevision GetRevisionByRevisionPointId(this HourlyRate entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<HourlyRateRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<HourlyRateRevision> GetDeletedEntities(this HourlyRate entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<HourlyRateRevision>(session, projectUuid);
        }
    }
}
