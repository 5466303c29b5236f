using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ModelActivityPartition"/>.
    /// </summary>
    public static class ModelActivityPartitionRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ModelActivityPartitionRevision GetLastRevision(this ModelActivityPartition entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ModelActivityPartitionRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ModelActivityPartitionRevision GetRevisionByRevisionPointId(this ModelActivityPartition entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ModelActivityPartitionRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ModelActivityPartitionRevision> GetDeletedEntities(this ModelActivityPartition entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ModelActivityPartitionRevision>(session, projectUuid);
        }
    }
}
