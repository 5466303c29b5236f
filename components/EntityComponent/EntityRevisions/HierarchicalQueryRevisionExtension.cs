using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="HierarchicalQuery"/>.
    /// </summary>
    public static class HierarchicalQueryRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static HierarchicalQueryRevision GetLastRevision(this HierarchicalQuery entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<HierarchicalQueryRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static HierarchicalQueryRevision GetRevisionByRevisionPointId(this HierarchicalQuery entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<HierarchicalQueryRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<HierarchicalQueryRevision> GetDeletedEntities(this HierarchicalQuery entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<HierarchicalQueryRevision>(session, projectUuid);
        }
    }
}
