using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IDomainDependencyProperty"/>.
    /// </summary>
    public static class IDomainDependencyPropertyRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IDomainDependencyPropertyRevision GetLastRevision(this IDomainDependencyProperty entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IDomainDependencyPropertyRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IDomainDependencyPropertyRevision GetRevisionByRevisionPointId(this IDomainDependencyProperty entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IDomainDependencyPropertyRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IDomainDependencyPropertyRevision> GetDeletedEntities(this IDomainDependencyProperty entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IDomainDependencyPropertyRevision>(session, projectUuid);
        }
    }
}
