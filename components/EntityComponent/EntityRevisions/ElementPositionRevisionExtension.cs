using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ElementPosition"/>.
    /// </summary>
    public static class ElementPositionRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ElementPositionRevision GetLastRevision(this ElementPosition entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ElementPositionRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ElementPositionRevision GetRevisionByRevisionPointId(this ElementPosition entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ElementPositionRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ElementPositionRevision> GetDeletedEntities(this ElementPosition entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ElementPositionRevision>(session, projectUuid);
        }
    }
}
