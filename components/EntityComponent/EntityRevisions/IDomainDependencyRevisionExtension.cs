using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IDomainDependency"/>.
    /// </summary>
    public static class IDomainDependencyRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IDomainDependencyRevision GetLastRevision(this IDomainDependency entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IDomainDependencyRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IDomainDependencyRevision GetRevisionByRevisionPointId(this IDomainDependency entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IDomainDependencyRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IDomainDependencyRevision> GetDeletedEntities(this IDomainDependency entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IDomainDependencyRevision>(session, projectUuid);
        }
    }
}
