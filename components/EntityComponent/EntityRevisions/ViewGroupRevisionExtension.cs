using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ViewGroup"/>.
    /// </summary>
    public static class ViewGroupRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ViewGroupRevision GetLastRevision(this ViewGroup entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ViewGroupRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ViewGroupRevision GetRevisionByRevisionPointId(this ViewGroup entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ViewGroupRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ViewGroupRevision> GetDeletedEntities(this ViewGroup entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ViewGroupRevision>(session, projectUuid);
        }
    }
}
