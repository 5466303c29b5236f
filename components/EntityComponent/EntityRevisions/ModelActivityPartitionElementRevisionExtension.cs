using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ModelActivityPartitionElement"/>.
    /// </summary>
    public static class ModelActivityPartitionElementRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ModelActivityPartitionElementRevision GetLastRevision(this ModelActivityPartitionElement entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ModelActivityPartitionElementRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ModelActivityPartitionElementRevision GetRevisionByRevisionPointId(this ModelActivityPartitionElement entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ModelActivityPartitionElementRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ModelActivityPartitionElementRevision> GetDeletedEntities(this ModelActivityPartitionElement entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ModelActivityPartitionElementRevision>(session, projectUuid);
        }
    }
}
