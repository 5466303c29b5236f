using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IDelegate"/>.
    /// </summary>
    public static class IDelegateRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IDelegateRevision GetLastRevision(this IDelegate entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IDelegateRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IDelegateRevision GetRevisionByRevisionPointId(this IDelegate entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IDelegateRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IDelegateRevision> GetDeletedEntities(this IDelegate entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IDelegateRevision>(session, projectUuid);
        }
    }
}
