using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IAttribute"/>.
    /// </summary>
    public static class IAttributeRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IAttributeRevision GetLastRevision(this IAttribute entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IAttributeRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IAttributeRevision GetRevisionByRevisionPointId(this IAttribute entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IAttributeRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IAttributeRevision> GetDeletedEntities(this IAttribute entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IAttributeRevision>(session, projectUuid);
        }
    }
}
