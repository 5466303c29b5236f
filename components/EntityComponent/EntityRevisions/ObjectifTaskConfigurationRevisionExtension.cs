using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ObjectifTaskConfiguration"/>.
    /// </summary>
    public static class ObjectifTaskConfigurationRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ObjectifTaskConfigurationRevision GetLastRevision(this ObjectifTaskConfiguration entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ObjectifTaskConfigurationRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ObjectifTaskConfigurationRevision GetRevisionByRevisionPointId(this ObjectifTaskConfiguration entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ObjectifTaskConfigurationRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ObjectifTaskConfigurationRevision> GetDeletedEntities(this ObjectifTaskConfiguration entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ObjectifTaskConfigurationRevision>(session, projectUuid);
        }
    }
}
