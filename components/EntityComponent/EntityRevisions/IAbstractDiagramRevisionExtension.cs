using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IAbstractDiagram"/>.
    /// </summary>
    public static class IAbstractDiagramRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IAbstractDiagramRevision GetLastRevision(this IAbstractDiagram entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IAbstractDiagramRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IAbstractDiagramRevision GetRevisionByRevisionPointId(this IAbstractDiagram entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IAbstractDiagramRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IAbstractDiagramRevision> GetDeletedEntities(this IAbstractDiagram entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IAbstractDiagramRevision>(session, projectUuid);
        }
    }
}
