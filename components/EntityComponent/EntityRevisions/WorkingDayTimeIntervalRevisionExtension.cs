using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="WorkingDayTimeInterval"/>.
    /// </summary>
    public static class WorkingDayTimeIntervalRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static WorkingDayTimeIntervalRevision GetLastRevision(this WorkingDayTimeInterval entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<WorkingDayTimeIntervalRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static WorkingDayTimeIntervalRevision GetRevisionByRevisionPointId(this WorkingDayTimeInterval entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<WorkingDayTimeIntervalRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<WorkingDayTimeIntervalRevision> GetDeletedEntities(this WorkingDayTimeInterval entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<WorkingDayTimeIntervalRevision>(session, projectUuid);
        }
    }
}
