using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="DirectoryProduct"/>.
    /// </summary>
    public static class DirectoryProductRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static DirectoryProductRevision GetLastRevision(this DirectoryProduct entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<DirectoryProductRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static DirectoryProductRevision GetRevisionByRevisionPointId(this DirectoryProduct entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<DirectoryProductRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<DirectoryProductRevision> GetDeletedEntities(this DirectoryProduct entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<DirectoryProductRevision>(session, projectUuid);
        }
    }
}
