using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="FileProduct"/>.
    /// </summary>
    public static class FileProductRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static FileProductRevision GetLastRevision(this FileProduct entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<FileProductRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static FileProductRevision GetRevisionByRevisionPointId(this FileProduct entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<FileProductRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<FileProductRevision> GetDeletedEntities(this FileProduct entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<FileProductRevision>(session, projectUuid);
        }
    }
}
