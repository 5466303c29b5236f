using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ValueStream"/>.
    /// </summary>
    public static class ValueStreamRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ValueStreamRevision GetLastRevision(this ValueStream entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ValueStreamRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ValueStreamRevision GetRevisionByRevisionPointId(this ValueStream entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ValueStreamRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ValueStreamRevision> GetDeletedEntities(this ValueStream entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ValueStreamRevision>(session, projectUuid);
        }
    }
}
