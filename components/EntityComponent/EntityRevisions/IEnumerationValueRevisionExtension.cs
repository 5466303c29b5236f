using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IEnumerationValue"/>.
    /// </summary>
    public static class IEnumerationValueRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IEnumerationValueRevision GetLastRevision(this IEnumerationValue entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IEnumerationValueRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IEnumerationValueRevision GetRevisionByRevisionPointId(this IEnumerationValue entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IEnumerationValueRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IEnumerationValueRevision> GetDeletedEntities(this IEnumerationValue entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IEnumerationValueRevision>(session, projectUuid);
        }
    }
}
