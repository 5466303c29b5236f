using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="PseudoState"/>.
    /// </summary>
    public static class PseudoStateRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static PseudoStateRevision GetLastRevision(this PseudoState entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<PseudoStateRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static PseudoStateRevision GetRevisionByRevisionPointId(this PseudoState entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<PseudoStateRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<PseudoStateRevision> GetDeletedEntities(this PseudoState entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<PseudoStateRevision>(session, projectUuid);
        }
    }
}
