using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="HierarchicalQueryJoin"/>.
    /// </summary>
    public static class HierarchicalQueryJoinRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static HierarchicalQueryJoinRevision GetLastRevision(this HierarchicalQueryJoin entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<HierarchicalQueryJoinRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static HierarchicalQueryJoinRevision GetRevisionByRevisionPointId(this HierarchicalQueryJoin entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<HierarchicalQueryJoinRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<HierarchicalQueryJoinRevision> GetDeletedEntities(this HierarchicalQueryJoin entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<HierarchicalQueryJoinRevision>(session, projectUuid);
        }
    }
}
