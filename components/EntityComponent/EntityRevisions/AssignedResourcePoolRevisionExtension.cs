using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="AssignedResourcePool"/>.
    /// </summary>
    public static class AssignedResourcePoolRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static AssignedResourcePoolRevision GetLastRevision(this AssignedResourcePool entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<AssignedResourcePoolRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static AssignedResourcePoolRevision GetRevisionByRevisionPointId(this AssignedResourcePool entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<AssignedResourcePoolRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<AssignedResourcePoolRevision> GetDeletedEntities(this AssignedResourcePool entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<AssignedResourcePoolRevision>(session, projectUuid);
        }
    }
}
