using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ContextElementConfiguration"/>.
    /// </summary>
    public static class ContextElementConfigurationRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ContextElementConfigurationRevision GetLastRevision(this ContextElementConfiguration entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ContextElementConfigurationRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ContextElementConfigurationRevision GetRevisionByRevisionPointId(this ContextElementConfiguration entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ContextElementConfigurationRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ContextElementConfigurationRevision> GetDeletedEntities(this ContextElementConfiguration entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ContextElementConfigurationRevision>(session, projectUuid);
        }
    }
}
