using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IAbstractDiagramEdge"/>.
    /// </summary>
    public static class IAbstractDiagramEdgeRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IAbstractDiagramEdgeRevision GetLastRevision(this IAbstractDiagramEdge entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IAbstractDiagramEdgeRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IAbstractDiagramEdgeRevision GetRevisionByRevisionPointId(this IAbstractDiagramEdge entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IAbstractDiagramEdgeRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IAbstractDiagramEdgeRevision> GetDeletedEntities(this IAbstractDiagramEdge entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IAbstractDiagramEdgeRevision>(session, projectUuid);
        }
    }
}
