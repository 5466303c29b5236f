using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IMethod"/>.
    /// </summary>
    public static class IMethodRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IMethodRevision GetLastRevision(this IMethod entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IMethodRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IMethodRevision GetRevisionByRevisionPointId(this IMethod entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IMethodRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IMethodRevision> GetDeletedEntities(this IMethod entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IMethodRevision>(session, projectUuid);
        }
    }
}
