using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IUseCaseGeneralization"/>.
    /// </summary>
    public static class IUseCaseGeneralizationRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IUseCaseGeneralizationRevision GetLastRevision(this IUseCaseGeneralization entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IUseCaseGeneralizationRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IUseCaseGeneralizationRevision GetRevisionByRevisionPointId(this IUseCaseGeneralization entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IUseCaseGeneralizationRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IUseCaseGeneralizationRevision> GetDeletedEntities(this IUseCaseGeneralization entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IUseCaseGeneralizationRevision>(session, projectUuid);
        }
    }
}
