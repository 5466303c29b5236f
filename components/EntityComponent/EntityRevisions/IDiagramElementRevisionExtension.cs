using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IDiagramElement"/>.
    /// </summary>
    public static class IDiagramElementRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IDiagramElementRevision GetLastRevision(this IDiagramElement entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IDiagramElementRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IDiagramElementRevision GetRevisionByRevisionPointId(this IDiagramElement entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IDiagramElementRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IDiagramElementRevision> GetDeletedEntities(this IDiagramElement entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IDiagramElementRevision>(session, projectUuid);
        }
    }
}
