using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ActivityPort"/>.
    /// </summary>
    public static class ActivityPortRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ActivityPortRevision GetLastRevision(this ActivityPort entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ActivityPortRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ActivityPortRevision GetRevisionByRevisionPointId(this ActivityPort entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ActivityPortRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ActivityPortRevision> GetDeletedEntities(this ActivityPort entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ActivityPortRevision>(session, projectUuid);
        }
    }
}
