using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="FunctionalScopeComposition"/>.
    /// </summary>
    public static class FunctionalScopeCompositionRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static FunctionalScopeCompositionRevision GetLastRevision(this FunctionalScopeComposition entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<FunctionalScopeCompositionRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static FunctionalScopeCompositionRevision GetRevisionByRevisionPointId(this FunctionalScopeComposition entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<FunctionalScopeCompositionRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<FunctionalScopeCompositionRevision> GetDeletedEntities(this FunctionalScopeComposition entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<FunctionalScopeCompositionRevision>(session, projectUuid);
        }
    }
}
