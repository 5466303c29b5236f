using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ITransitionType"/>.
    /// </summary>
    public static class ITransitionTypeRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ITransitionTypeRevision GetLastRevision(this ITransitionType entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ITransitionTypeRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ITransitionTypeRevision GetRevisionByRevisionPointId(this ITransitionType entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ITransitionTypeRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ITransitionTypeRevision> GetDeletedEntities(this ITransitionType entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ITransitionTypeRevision>(session, projectUuid);
        }
    }
}
