using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IAbstractDiagramLaneNodeReference"/>.
    /// </summary>
    public static class IAbstractDiagramLaneNodeReferenceRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IAbstractDiagramLaneNodeReferenceRevision GetLastRevision(this IAbstractDiagramLaneNodeReference entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IAbstractDiagramLaneNodeReferenceRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IAbstractDiagramLaneNodeReferenceRevision GetRevisionByRevisionPointId(this IAbstractDiagramLaneNodeReference entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IAbstractDiagramLaneNodeReferenceRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IAbstractDiagramLaneNodeReferenceRevision> GetDeletedEntities(this IAbstractDiagramLaneNodeReference entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IAbstractDiagramLaneNodeReferenceRevision>(session, projectUuid);
        }
    }
}
