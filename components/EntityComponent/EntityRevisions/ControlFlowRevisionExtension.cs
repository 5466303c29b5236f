using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ControlFlow"/>.
    /// </summary>
    public static class ControlFlowRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ControlFlowRevision GetLastRevision(this ControlFlow entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ControlFlowRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ControlFlowRevision GetRevisionByRevisionPointId(this ControlFlow entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ControlFlowRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ControlFlowRevision> GetDeletedEntities(this ControlFlow entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ControlFlowRevision>(session, projectUuid);
        }
    }
}
