using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="WorkingFolder"/>.
    /// </summary>
    public static class WorkingFolderRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static WorkingFolderRevision GetLastRevision(this WorkingFolder entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<WorkingFolderRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static WorkingFolderRevision GetRevisionByRevisionPointId(this WorkingFolder entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<WorkingFolderRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<WorkingFolderRevision> GetDeletedEntities(this WorkingFolder entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<WorkingFolderRevision>(session, projectUuid);
        }
    }
}
