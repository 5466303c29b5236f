using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IDiagramElementProperty"/>.
    /// </summary>
    public static class IDiagramElementPropertyRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IDiagramElementPropertyRevision GetLastRevision(this IDiagramElementProperty entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IDiagramElementPropertyRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IDiagramElementPropertyRevision GetRevisionByRevisionPointId(this IDiagramElementProperty entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IDiagramElementPropertyRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IDiagramElementPropertyRevision> GetDeletedEntities(this IDiagramElementProperty entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IDiagramElementPropertyRevision>(session, projectUuid);
        }
    }
}
