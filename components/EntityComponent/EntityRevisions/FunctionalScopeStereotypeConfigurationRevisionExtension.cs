using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="FunctionalScopeStereotypeConfiguration"/>.
    /// </summary>
    public static class FunctionalScopeStereotypeConfigurationRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static FunctionalScopeStereotypeConfigurationRevision GetLastRevision(this FunctionalScopeStereotypeConfiguration entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<FunctionalScopeStereotypeConfigurationRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static FunctionalScopeStereotypeConfigurationRevision GetRevisionByRevisionPointId(this FunctionalScopeStereotypeConfiguration entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<FunctionalScopeStereotypeConfigurationRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<FunctionalScopeStereotypeConfigurationRevision> GetDeletedEntities(this FunctionalScopeStereotypeConfiguration entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<FunctionalScopeStereotypeConfigurationRevision>(session, projectUuid);
        }
    }
}
