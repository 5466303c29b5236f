using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="WorkingDay"/>.
    /// </summary>
    public static class WorkingDayRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static WorkingDayRevision GetLastRevision(this WorkingDay entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<WorkingDayRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static WorkingDayRevision GetRevisionByRevisionPointId(this WorkingDay entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<WorkingDayRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<WorkingDayRevision> GetDeletedEntities(this WorkingDay entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<WorkingDayRevision>(session, projectUuid);
        }
    }
}
