using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="HierarchicalQueryContextElement"/>.
    /// </summary>
    public static class HierarchicalQueryContextElementRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static HierarchicalQueryContextElementRevision GetLastRevision(this HierarchicalQueryContextElement entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<HierarchicalQueryContextElementRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static HierarchicalQueryContextElementRevision GetRevisionByRevisionPointId(this HierarchicalQueryContextElement entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<HierarchicalQueryContextElementRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<HierarchicalQueryContextElementRevision> GetDeletedEntities(this HierarchicalQueryContextElement entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<HierarchicalQueryContextElementRevision>(session, projectUuid);
        }
    }
}
