using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ActivityWorkingTime"/>.
    /// </summary>
    public static class ActivityWorkingTimeRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ActivityWorkingTimeRevision GetLastRevision(this ActivityWorkingTime entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ActivityWorkingTimeRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ActivityWorkingTimeRevision GetRevisionByRevisionPointId(this ActivityWorkingTime entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ActivityWorkingTimeRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ActivityWorkingTimeRevision> GetDeletedEntities(this ActivityWorkingTime entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ActivityWorkingTimeRevision>(session, projectUuid);
        }
    }
}
