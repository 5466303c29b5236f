using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IDomainElement"/>.
    /// </summary>
    public static class IDomainElementRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IDomainElementRevision GetLastRevision(this IDomainElement entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IDomainElementRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IDomainElementRevision GetRevisionByRevisionPointId(this IDomainElement entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IDomainElementRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IDomainElementRevision> GetDeletedEntities(this IDomainElement entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IDomainElementRevision>(session, projectUuid);
        }
    }
}
