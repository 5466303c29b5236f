using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ModelActivityElement"/>.
    /// </summary>
    public static class ModelActivityElementRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ModelActivityElementRevision GetLastRevision(this ModelActivityElement entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ModelActivityElementRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ModelActivityElementRevision GetRevisionByRevisionPointId(this ModelActivityElement entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ModelActivityElementRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ModelActivityElementRevision> GetDeletedEntities(this ModelActivityElement entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ModelActivityElementRevision>(session, projectUuid);
        }
    }
}
