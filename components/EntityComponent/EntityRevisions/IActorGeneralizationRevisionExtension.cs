using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IActorGeneralization"/>.
    /// </summary>
    public static class IActorGeneralizationRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IActorGeneralizationRevision GetLastRevision(this IActorGeneralization entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IActorGeneralizationRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IActorGeneralizationRevision GetRevisionByRevisionPointId(this IActorGeneralization entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IActorGeneralizationRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IActorGeneralizationRevision> GetDeletedEntities(this IActorGeneralization entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IActorGeneralizationRevision>(session, projectUuid);
        }
    }
}
