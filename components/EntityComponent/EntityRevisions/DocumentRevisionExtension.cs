using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="Document"/>.
    /// </summary>
    public static class DocumentRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static DocumentRevision GetLastRevision(this Document entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<DocumentRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static DocumentRevision GetRevisionByRevisionPointId(this Document entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<DocumentRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<DocumentRevision> GetDeletedEntities(this Document entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<DocumentRevision>(session, projectUuid);
        }
    }
}
