using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IAbstractDiagramNode"/>.
    /// </summary>
    public static class IAbstractDiagramNodeRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IAbstractDiagramNodeRevision GetLastRevision(this IAbstractDiagramNode entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IAbstractDiagramNodeRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IAbstractDiagramNodeRevision GetRevisionByRevisionPointId(this IAbstractDiagramNode entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IAbstractDiagramNodeRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IAbstractDiagramNodeRevision> GetDeletedEntities(this IAbstractDiagramNode entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IAbstractDiagramNodeRevision>(session, projectUuid);
        }
    }
}
