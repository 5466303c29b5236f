using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="WorkingType"/>.
    /// </summary>
    public static class WorkingTypeRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static WorkingTypeRevision GetLastRevision(this WorkingType entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<WorkingTypeRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static WorkingTypeRevision GetRevisionByRevisionPointId(this WorkingType entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<WorkingTypeRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<WorkingTypeRevision> GetDeletedEntities(this WorkingType entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<WorkingTypeRevision>(session, projectUuid);
        }
    }
}
