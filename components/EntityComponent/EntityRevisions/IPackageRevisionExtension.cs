using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IPackage"/>.
    /// </summary>
    public static class IPackageRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IPackageRevision GetLastRevision(this IPackage entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IPackageRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IPackageRevision GetRevisionByRevisionPointId(this IPackage entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IPackageRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IPackageRevision> GetDeletedEntities(this IPackage entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IPackageRevision>(session, projectUuid);
        }
    }
}
