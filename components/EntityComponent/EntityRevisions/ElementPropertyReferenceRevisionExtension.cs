using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ElementPropertyReference"/>.
    /// </summary>
    public static class ElementPropertyReferenceRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ElementPropertyReferenceRevision GetLastRevision(this ElementPropertyReference entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ElementPropertyReferenceRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ElementPropertyReferenceRevision GetRevisionByRevisionPointId(this ElementPropertyReference entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ElementPropertyReferenceRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ElementPropertyReferenceRevision> GetDeletedEntities(this ElementPropertyReference entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ElementPropertyReferenceRevision>(session, projectUuid);
        }
    }
}
