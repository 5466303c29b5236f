using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="HierarchicalQueryNavigationInfo"/>.
    /// </summary>
    public static class HierarchicalQueryNavigationInfoRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static HierarchicalQueryNavigationInfoRevision GetLastRevision(this HierarchicalQueryNavigationInfo entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<HierarchicalQueryNavigationInfoRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static HierarchicalQueryNavigationInfoRevision GetRevisionByRevisionPointId(this HierarchicalQueryNavigationInfo entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<HierarchicalQueryNavigationInfoRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<HierarchicalQueryNavigationInfoRevision> GetDeletedEntities(this HierarchicalQueryNavigationInfo entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<HierarchicalQueryNavigationInfoRevision>(session, projectUuid);
        }
    }
}
