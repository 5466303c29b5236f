using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="UseCaseAttachRship"/>.
    /// </summary>
    public static class UseCaseAttachRshipRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static UseCaseAttachRshipRevision GetLastRevision(this UseCaseAttachRship entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<UseCaseAttachRshipRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static UseCaseAttachRshipRevision GetRevisionByRevisionPointId(this UseCaseAttachRship entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<UseCaseAttachRshipRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<UseCaseAttachRshipRevision> GetDeletedEntities(this UseCaseAttachRship entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<UseCaseAttachRshipRevision>(session, projectUuid);
        }
    }
}
