using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ElementGroup"/>.
    /// </summary>
    public static class ElementGroupRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ElementGroupRevision GetLastRevision(this ElementGroup entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ElementGroupRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ElementGroupRevision GetRevisionByRevisionPointId(this ElementGroup entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ElementGroupRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ElementGroupRevision> GetDeletedEntities(this ElementGroup entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ElementGroupRevision>(session, projectUuid);
        }
    }
}
