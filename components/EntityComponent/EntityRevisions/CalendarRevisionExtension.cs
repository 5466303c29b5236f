using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="Calendar"/>.
    /// </summary>
    public static class CalendarRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static CalendarRevision GetLastRevision(this Calendar entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<CalendarRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static CalendarRevision GetRevisionByRevisionPointId(this Calendar entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<CalendarRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<CalendarRevision> GetDeletedEntities(this Calendar entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<CalendarRevision>(session, projectUuid);
        }
    }
}
