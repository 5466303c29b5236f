using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="EmployeePresence"/>.
    /// </summary>
    public static class EmployeePresenceRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static EmployeePresenceRevision GetLastRevision(this EmployeePresence entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<EmployeePresenceRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static EmployeePresenceRevision GetRevisionByRevisionPointId(this EmployeePresence entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<EmployeePresenceRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<EmployeePresenceRevision> GetDeletedEntities(this EmployeePresence entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<EmployeePresenceRevision>(session, projectUuid);
        }
    }
}
