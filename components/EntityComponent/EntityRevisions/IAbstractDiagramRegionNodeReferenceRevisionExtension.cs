using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IAbstractDiagramRegionNodeReference"/>.
    /// </summary>
    public static class IAbstractDiagramRegionNodeReferenceRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IAbstractDiagramRegionNodeReferenceRevision GetLastRevision(this IAbstractDiagramRegionNodeReference entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IAbstractDiagramRegionNodeReferenceRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IAbstractDiagramRegionNodeReferenceRevision GetRevisionByRevisionPointId(this IAbstractDiagramRegionNodeReference entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IAbstractDiagramRegionNodeReferenceRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IAbstractDiagramRegionNodeReferenceRevision> GetDeletedEntities(this IAbstractDiagramRegionNodeReference entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IAbstractDiagramRegionNodeReferenceRevision>(session, projectUuid);
        }
    }
}
