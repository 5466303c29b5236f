using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="INamedCode"/>.
    /// </summary>
    public static class INamedCodeRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static INamedCodeRevision GetLastRevision(this INamedCode entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<INamedCodeRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static INamedCodeRevision GetRevisionByRevisionPointId(this INamedCode entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<INamedCodeRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<INamedCodeRevision> GetDeletedEntities(this INamedCode entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<INamedCodeRevision>(session, projectUuid);
        }
    }
}
