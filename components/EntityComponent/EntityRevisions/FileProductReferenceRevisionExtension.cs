using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="FileProductReference"/>.
    /// </summary>
    public static class FileProductReferenceRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static FileProductReferenceRevision GetLastRevision(this FileProductReference entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<FileProductReferenceRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static FileProductReferenceRevision GetRevisionByRevisionPointId(this FileProductReference entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<FileProductReferenceRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<FileProductReferenceRevision> GetDeletedEntities(this FileProductReference entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<FileProductReferenceRevision>(session, projectUuid);
        }
    }
}
