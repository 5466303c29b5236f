using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ActivityRealizeUseCaseRship"/>.
    /// </summary>
    public static class ActivityRealizeUseCaseRshipRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ActivityRealizeUseCaseRshipRevision GetLastRevision(this ActivityRealizeUseCaseRship entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ActivityRealizeUseCaseRshipRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ActivityRealizeUseCaseRshipRevision GetRevisionByRevisionPointId(this ActivityRealizeUseCaseRship entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ActivityRealizeUseCaseRshipRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ActivityRealizeUseCaseRshipRevision> GetDeletedEntities(this ActivityRealizeUseCaseRship entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ActivityRealizeUseCaseRshipRevision>(session, projectUuid);
        }
    }
}
