using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="EmployeePresenceEntry"/>.
    /// </summary>
    public static class EmployeePresenceEntryRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static EmployeePresenceEntryRevision GetLastRevision(this EmployeePresenceEntry entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<EmployeePresenceEntryRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static EmployeePresenceEntryRevision GetRevisionByRevisionPointId(this EmployeePresenceEntry entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<EmployeePresenceEntryRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<EmployeePresenceEntryRevision> GetDeletedEntities(this EmployeePresenceEntry entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<EmployeePresenceEntryRevision>(session, projectUuid);
        }
    }
}
