using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IDomainElementProperty"/>.
    /// </summary>
    public static class IDomainElementPropertyRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IDomainElementPropertyRevision GetLastRevision(this IDomainElementProperty entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IDomainElementPropertyRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IDomainElementPropertyRevision GetRevisionByRevisionPointId(this IDomainElementProperty entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IDomainElementPropertyRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IDomainElementPropertyRevision> GetDeletedEntities(this IDomainElementProperty entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IDomainElementPropertyRevision>(session, projectUuid);
        }
    }
}
