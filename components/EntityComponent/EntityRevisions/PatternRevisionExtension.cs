using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="Pattern"/>.
    /// </summary>
    public static class PatternRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static PatternRevision GetLastRevision(this Pattern entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<PatternRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static PatternRevision GetRevisionByRevisionPointId(this Pattern entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<PatternRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<PatternRevision> GetDeletedEntities(this Pattern entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<PatternRevision>(session, projectUuid);
        }
    }
}
