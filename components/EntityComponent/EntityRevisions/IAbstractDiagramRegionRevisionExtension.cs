using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IAbstractDiagramRegion"/>.
    /// </summary>
    public static class IAbstractDiagramRegionRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IAbstractDiagramRegionRevision GetLastRevision(this IAbstractDiagramRegion entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IAbstractDiagramRegionRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IAbstractDiagramRegionRevision GetRevisionByRevisionPointId(this IAbstractDiagramRegion entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IAbstractDiagramRegionRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IAbstractDiagramRegionRevision> GetDeletedEntities(this IAbstractDiagramRegion entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IAbstractDiagramRegionRevision>(session, projectUuid);
        }
    }
}
