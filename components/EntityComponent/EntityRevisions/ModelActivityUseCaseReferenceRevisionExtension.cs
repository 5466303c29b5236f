using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ModelActivityUseCaseReference"/>.
    /// </summary>
    public static class ModelActivityUseCaseReferenceRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ModelActivityUseCaseReferenceRevision GetLastRevision(this ModelActivityUseCaseReference entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ModelActivityUseCaseReferenceRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ModelActivityUseCaseReferenceRevision GetRevisionByRevisionPointId(this ModelActivityUseCaseReference entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ModelActivityUseCaseReferenceRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ModelActivityUseCaseReferenceRevision> GetDeletedEntities(this ModelActivityUseCaseReference entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ModelActivityUseCaseReferenceRevision>(session, projectUuid);
        }
    }
}
