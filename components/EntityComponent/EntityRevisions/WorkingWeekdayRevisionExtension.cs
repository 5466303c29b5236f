using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="WorkingWeekday"/>.
    /// </summary>
    public static class WorkingWeekdayRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static WorkingWeekdayRevision GetLastRevision(this WorkingWeekday entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<WorkingWeekdayRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static WorkingWeekdayRevision GetRevisionByRevisionPointId(this WorkingWeekday entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<WorkingWeekdayRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<WorkingWeekdayRevision> GetDeletedEntities(this WorkingWeekday entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<WorkingWeekdayRevision>(session, projectUuid);
        }
    }
}
