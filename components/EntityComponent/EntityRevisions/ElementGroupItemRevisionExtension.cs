using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ElementGroupItem"/>.
    /// </summary>
    public static class ElementGroupItemRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ElementGroupItemRevision GetLastRevision(this ElementGroupItem entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ElementGroupItemRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ElementGroupItemRevision GetRevisionByRevisionPointId(this ElementGroupItem entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ElementGroupItemRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ElementGroupItemRevision> GetDeletedEntities(this ElementGroupItem entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ElementGroupItemRevision>(session, projectUuid);
        }
    }
}
