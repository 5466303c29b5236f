using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ModelActivityFlow"/>.
    /// </summary>
    public static class ModelActivityFlowRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ModelActivityFlowRevision GetLastRevision(this ModelActivityFlow entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ModelActivityFlowRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ModelActivityFlowRevision GetRevisionByRevisionPointId(this ModelActivityFlow entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ModelActivityFlowRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ModelActivityFlowRevision> GetDeletedEntities(this ModelActivityFlow entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ModelActivityFlowRevision>(session, projectUuid);
        }
    }
}
