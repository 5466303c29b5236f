using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ActivityResourceWorkingTime"/>.
    /// </summary>
    public static class ActivityResourceWorkingTimeRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ActivityResourceWorkingTimeRevision GetLastRevision(this ActivityResourceWorkingTime entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ActivityResourceWorkingTimeRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ActivityResourceWorkingTimeRevision GetRevisionByRevisionPointId(this ActivityResourceWorkingTime entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ActivityResourceWorkingTimeRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ActivityResourceWorkingTimeRevision> GetDeletedEntities(this ActivityResourceWorkingTime entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ActivityResourceWorkingTimeRevision>(session, projectUuid);
        }
    }
}
