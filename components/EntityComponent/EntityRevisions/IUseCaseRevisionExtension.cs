using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IUseCase"/>.
    /// </summary>
    public static class IUseCaseRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IUseCaseRevision GetLastRevision(this IUseCase entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IUseCaseRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IUseCaseRevision GetRevisionByRevisionPointId(this IUseCase entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IUseCaseRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IUseCaseRevision> GetDeletedEntities(this IUseCase entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IUseCaseRevision>(session, projectUuid);
        }
    }
}
