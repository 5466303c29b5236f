using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="YearlyHolidays"/>.
    /// </summary>
    public static class YearlyHolidaysRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static YearlyHolidaysRevision GetLastRevision(this YearlyHolidays entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<YearlyHolidaysRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static YearlyHolidaysRevision GetRevisionByRevisionPointId(this YearlyHolidays entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<YearlyHolidaysRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<YearlyHolidaysRevision> GetDeletedEntities(this YearlyHolidays entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<YearlyHolidaysRevision>(session, projectUuid);
        }
    }
}
