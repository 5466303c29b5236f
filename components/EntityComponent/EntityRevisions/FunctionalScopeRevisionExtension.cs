using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="FunctionalScope"/>.
    /// </summary>
    public static class FunctionalScopeRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static FunctionalScopeRevision GetLastRevision(this FunctionalScope entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<FunctionalScopeRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static FunctionalScopeRevision GetRevisionByRevisionPointId(this FunctionalScope entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<FunctionalScopeRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<FunctionalScopeRevision> GetDeletedEntities(this FunctionalScope entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<FunctionalScopeRevision>(session, projectUuid);
        }
    }
}
