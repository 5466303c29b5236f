using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ActivityRealizePackageRship"/>.
    /// </summary>
    public static class ActivityRealizePackageRshipRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ActivityRealizePackageRshipRevision GetLastRevision(this ActivityRealizePackageRship entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ActivityRealizePackageRshipRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ActivityRealizePackageRshipRevision GetRevisionByRevisionPointId(this ActivityRealizePackageRship entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ActivityRealizePackageRshipRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ActivityRealizePackageRshipRevision> GetDeletedEntities(this ActivityRealizePackageRship entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ActivityRealizePackageRshipRevision>(session, projectUuid);
        }
    }
}
