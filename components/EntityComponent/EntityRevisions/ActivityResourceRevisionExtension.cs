using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ActivityResource"/>.
    /// </summary>
    public static class ActivityResourceRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ActivityResourceRevision GetLastRevision(this ActivityResource entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ActivityResourceRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ActivityResourceRevision GetRevisionByRevisionPointId(this ActivityResource entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ActivityResourceRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ActivityResourceRevision> GetDeletedEntities(this ActivityResource entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ActivityResourceRevision>(session, projectUuid);
        }
    }
}
