using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ViewGroupProjectGroup"/>.
    /// </summary>
    public static class ViewGroupProjectGroupRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ViewGroupProjectGroupRevision GetLastRevision(this ViewGroupProjectGroup entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ViewGroupProjectGroupRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ViewGroupProjectGroupRevision GetRevisionByRevisionPointId(this ViewGroupProjectGroup entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ViewGroupProjectGroupRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ViewGroupProjectGroupRevision> GetDeletedEntities(this ViewGroupProjectGroup entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ViewGroupProjectGroupRevision>(session, projectUuid);
        }
    }
}
