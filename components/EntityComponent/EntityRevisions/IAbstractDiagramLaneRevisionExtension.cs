using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IAbstractDiagramLane"/>.
    /// </summary>
    public static class IAbstractDiagramLaneRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IAbstractDiagramLaneRevision GetLastRevision(this IAbstractDiagramLane entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IAbstractDiagramLaneRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IAbstractDiagramLaneRevision GetRevisionByRevisionPointId(this IAbstractDiagramLane entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IAbstractDiagramLaneRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IAbstractDiagramLaneRevision> GetDeletedEntities(this IAbstractDiagramLane entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IAbstractDiagramLaneRevision>(session, projectUuid);
        }
    }
}
