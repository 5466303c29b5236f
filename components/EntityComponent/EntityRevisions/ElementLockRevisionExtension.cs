using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ElementLock"/>.
    /// </summary>
    public static class ElementLockRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ElementLockRevision GetLastRevision(this ElementLock entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ElementLockRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ElementLockRevision GetRevisionByRevisionPointId(this ElementLock entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ElementLockRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ElementLockRevision> GetDeletedEntities(this ElementLock entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ElementLockRevision>(session, projectUuid);
        }
    }
}
