using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="CustomizedViewType"/>.
    /// </summary>
    public static class CustomizedViewTypeRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static CustomizedViewTypeRevision GetLastRevision(this CustomizedViewType entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<CustomizedViewTypeRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static CustomizedViewTypeRevision GetRevisionByRevisionPointId(this CustomizedViewType entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<CustomizedViewTypeRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<CustomizedViewTypeRevision> GetDeletedEntities(this CustomizedViewType entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<CustomizedViewTypeRevision>(session, projectUuid);
        }
    }
}
