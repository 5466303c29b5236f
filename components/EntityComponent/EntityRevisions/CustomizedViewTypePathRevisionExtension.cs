using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="CustomizedViewTypePath"/>.
    /// </summary>
    public static class CustomizedViewTypePathRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static CustomizedViewTypePathRevision GetLastRevision(this CustomizedViewTypePath entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<CustomizedViewTypePathRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static CustomizedViewTypePathRevision GetRevisionByRevisionPointId(this CustomizedViewTypePath entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<CustomizedViewTypePathRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<CustomizedViewTypePathRevision> GetDeletedEntities(this CustomizedViewTypePath entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<CustomizedViewTypePathRevision>(session, projectUuid);
        }
    }
}
