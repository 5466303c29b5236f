using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="FileItem"/>.
    /// </summary>
    public static class FileItemRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static FileItemRevision GetLastRevision(this FileItem entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<FileItemRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static FileItemRevision GetRevisionByRevisionPointId(this FileItem entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<FileItemRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<FileItemRevision> GetDeletedEntities(this FileItem entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<FileItemRevision>(session, projectUuid);
        }
    }
}
