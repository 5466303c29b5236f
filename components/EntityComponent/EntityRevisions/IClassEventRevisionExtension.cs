using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IClassEvent"/>.
    /// </summary>
    public static class IClassEventRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IClassEventRevision GetLastRevision(this IClassEvent entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IClassEventRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IClassEventRevision GetRevisionByRevisionPointId(this IClassEvent entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IClassEventRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IClassEventRevision> GetDeletedEntities(this IClassEvent entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IClassEventRevision>(session, projectUuid);
        }
    }
}
