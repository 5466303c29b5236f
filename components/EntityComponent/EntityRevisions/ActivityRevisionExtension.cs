using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="Activity"/>.
    /// </summary>
    public static class ActivityRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ActivityRevision GetLastRevision(this Activity entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ActivityRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ActivityRevision GetRevisionByRevisionPointId(this Activity entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ActivityRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ActivityRevision> GetDeletedEntities(this Activity entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ActivityRevision>(session, projectUuid);
        }
    }
}
