using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IPropertyType"/>.
    /// </summary>
    public static class IPropertyTypeRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IPropertyTypeRevision GetLastRevision(this IPropertyType entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IPropertyTypeRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IPropertyTypeRevision GetRevisionByRevisionPointId(this IPropertyType entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IPropertyTypeRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IPropertyTypeRevision> GetDeletedEntities(this IPropertyType entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IPropertyTypeRevision>(session, projectUuid);
        }
    }
}
