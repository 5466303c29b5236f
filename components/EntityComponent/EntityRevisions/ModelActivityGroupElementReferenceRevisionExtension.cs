using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ModelActivityGroupElementReference"/>.
    /// </summary>
    public static class ModelActivityGroupElementReferenceRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ModelActivityGroupElementReferenceRevision GetLastRevision(this ModelActivityGroupElementReference entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ModelActivityGroupElementReferenceRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ModelActivityGroupElementReferenceRevision GetRevisionByRevisionPointId(this ModelActivityGroupElementReference entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ModelActivityGroupElementReferenceRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ModelActivityGroupElementReferenceRevision> GetDeletedEntities(this ModelActivityGroupElementReference entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ModelActivityGroupElementReferenceRevision>(session, projectUuid);
        }
    }
}
