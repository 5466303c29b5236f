using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="PatternComposition"/>.
    /// </summary>
    public static class PatternCompositionRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static PatternCompositionRevision GetLastRevision(this PatternComposition entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<PatternCompositionRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static PatternCompositionRevision GetRevisionByRevisionPointId(this PatternComposition entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<PatternCompositionRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<PatternCompositionRevision> GetDeletedEntities(this PatternComposition entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<PatternCompositionRevision>(session, projectUuid);
        }
    }
}
