using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IEnumPropertyType"/>.
    /// </summary>
    public static class IEnumPropertyTypeRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IEnumPropertyTypeRevision GetLastRevision(this IEnumPropertyType entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IEnumPropertyTypeRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IEnumPropertyTypeRevision GetRevisionByRevisionPointId(this IEnumPropertyType entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IEnumPropertyTypeRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IEnumPropertyTypeRevision> GetDeletedEntities(this IEnumPropertyType entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IEnumPropertyTypeRevision>(session, projectUuid);
        }
    }
}
