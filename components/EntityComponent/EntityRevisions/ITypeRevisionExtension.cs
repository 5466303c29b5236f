using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IType"/>.
    /// </summary>
    public static class ITypeRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ITypeRevision GetLastRevision(this IType entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ITypeRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ITypeRevision GetRevisionByRevisionPointId(this IType entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ITypeRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ITypeRevision> GetDeletedEntities(this IType entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ITypeRevision>(session, projectUuid);
        }
    }
}
