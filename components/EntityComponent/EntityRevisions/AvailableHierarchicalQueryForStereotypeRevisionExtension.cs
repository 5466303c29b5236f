using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="AvailableHierarchicalQueryForStereotype"/>.
    /// </summary>
    public static class AvailableHierarchicalQueryForStereotypeRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static AvailableHierarchicalQueryForStereotypeRevision GetLastRevision(this AvailableHierarchicalQueryForStereotype entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<AvailableHierarchicalQueryForStereotypeRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static AvailableHierarchicalQueryForStereotypeRevision GetRevisionByRevisionPointId(this AvailableHierarchicalQueryForStereotype entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<AvailableHierarchicalQueryForStereotypeRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<AvailableHierarchicalQueryForStereotypeRevision> GetDeletedEntities(this AvailableHierarchicalQueryForStereotype entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<AvailableHierarchicalQueryForStereotypeRevision>(session, projectUuid);
        }
    }
}
