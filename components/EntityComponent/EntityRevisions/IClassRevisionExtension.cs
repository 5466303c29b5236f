using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IClass"/>.
    /// </summary>
    public static class IClassRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IClassRevision GetLastRevision(this IClass entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IClassRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IClassRevision GetRevisionByRevisionPointId(this IClass entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IClassRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IClassRevision> GetDeletedEntities(this IClass entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IClassRevision>(session, projectUuid);
        }
    }
}
