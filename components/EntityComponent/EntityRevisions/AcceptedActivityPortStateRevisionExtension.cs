using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="AcceptedActivityPortState"/>.
    /// </summary>
    public static class AcceptedActivityPortStateRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static AcceptedActivityPortStateRevision GetLastRevision(this AcceptedActivityPortState entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<AcceptedActivityPortStateRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static AcceptedActivityPortStateRevision GetRevisionByRevisionPointId(this AcceptedActivityPortState entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<AcceptedActivityPortStateRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<AcceptedActivityPortStateRevision> GetDeletedEntities(this AcceptedActivityPortState entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<AcceptedActivityPortStateRevision>(session, projectUuid);
        }
    }
}
