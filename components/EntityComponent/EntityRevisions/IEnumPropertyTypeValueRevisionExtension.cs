using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IEnumPropertyTypeValue"/>.
    /// </summary>
    public static class IEnumPropertyTypeValueRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IEnumPropertyTypeValueRevision GetLastRevision(this IEnumPropertyTypeValue entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IEnumPropertyTypeValueRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IEnumPropertyTypeValueRevision GetRevisionByRevisionPointId(this IEnumPropertyTypeValue entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IEnumPropertyTypeValueRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IEnumPropertyTypeValueRevision> GetDeletedEntities(this IEnumPropertyTypeValue entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IEnumPropertyTypeValueRevision>(session, projectUuid);
        }
    }
}
