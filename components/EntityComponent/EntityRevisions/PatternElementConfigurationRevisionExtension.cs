using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="PatternElementConfiguration"/>.
    /// </summary>
    public static class PatternElementConfigurationRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static PatternElementConfigurationRevision GetLastRevision(this PatternElementConfiguration entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<PatternElementConfigurationRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static PatternElementConfigurationRevision GetRevisionByRevisionPointId(this PatternElementConfiguration entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<PatternElementConfigurationRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<PatternElementConfigurationRevision> GetDeletedEntities(this PatternElementConfiguration entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<PatternElementConfigurationRevision>(session, projectUuid);
        }
    }
}
