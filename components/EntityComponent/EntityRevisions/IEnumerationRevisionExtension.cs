using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IEnumeration"/>.
    /// </summary>
    public static class IEnumerationRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IEnumerationRevision GetLastRevision(this IEnumeration entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IEnumerationRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IEnumerationRevision GetRevisionByRevisionPointId(this IEnumeration entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IEnumerationRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IEnumerationRevision> GetDeletedEntities(this IEnumeration entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IEnumerationRevision>(session, projectUuid);
        }
    }
}
