using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IProperty"/>.
    /// </summary>
    public static class IPropertyRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IPropertyRevision GetLastRevision(this IProperty entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IPropertyRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IPropertyRevision GetRevisionByRevisionPointId(this IProperty entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IPropertyRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IPropertyRevision> GetDeletedEntities(this IProperty entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IPropertyRevision>(session, projectUuid);
        }
    }
}
