using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="HierarchicalQueryProperty"/>.
    /// </summary>
    public static class HierarchicalQueryPropertyRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static HierarchicalQueryPropertyRevision GetLastRevision(this HierarchicalQueryProperty entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<HierarchicalQueryPropertyRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static HierarchicalQueryPropertyRevision GetRevisionByRevisionPointId(this HierarchicalQueryProperty entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<HierarchicalQueryPropertyRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<HierarchicalQueryPropertyRevision> GetDeletedEntities(this HierarchicalQueryProperty entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<HierarchicalQueryPropertyRevision>(session, projectUuid);
        }
    }
}
