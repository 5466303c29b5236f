using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="DocumentReference"/>.
    /// </summary>
    public static class DocumentReferenceRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static DocumentReferenceRevision GetLastRevision(this DocumentReference entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<DocumentReferenceRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static DocumentReferenceRevision GetRevisionByRevisionPointId(this DocumentReference entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<DocumentReferenceRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<DocumentReferenceRevision> GetDeletedEntities(this DocumentReference entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<DocumentReferenceRevision>(session, projectUuid);
        }
    }
}
