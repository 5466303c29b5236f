using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="DirectoryProductReference"/>.
    /// </summary>
    public static class DirectoryProductReferenceRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static DirectoryProductReferenceRevision GetLastRevision(this DirectoryProductReference entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<DirectoryProductReferenceRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static DirectoryProductReferenceRevision GetRevisionByRevisionPointId(this DirectoryProductReference entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<DirectoryProductReferenceRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<DirectoryProductReferenceRevision> GetDeletedEntities(this DirectoryProductReference entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<DirectoryProductReferenceRevision>(session, projectUuid);
        }
    }
}
