using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="VariationConfiguration"/>.
    /// </summary>
    public static class VariationConfigurationRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static VariationConfigurationRevision GetLastRevision(this VariationConfiguration entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<VariationConfigurationRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static VariationConfigurationRevision GetRevisionByRevisionPointId(this VariationConfiguration entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<VariationConfigurationRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<VariationConfigurationRevision> GetDeletedEntities(this VariationConfiguration entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<VariationConfigurationRevision>(session, projectUuid);
        }
    }
}
