using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="UseCaseStory"/>.
    /// </summary>
    public static class UseCaseStoryRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static UseCaseStoryRevision GetLastRevision(this UseCaseStory entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<UseCaseStoryRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static UseCaseStoryRevision GetRevisionByRevisionPointId(this UseCaseStory entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<UseCaseStoryRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<UseCaseStoryRevision> GetDeletedEntities(this UseCaseStory entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<UseCaseStoryRevision>(session, projectUuid);
        }
    }
}
