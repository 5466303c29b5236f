using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="DocumentComposition"/>.
    /// </summary>
    public static class DocumentCompositionRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static DocumentCompositionRevision GetLastRevision(this DocumentComposition entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<DocumentCompositionRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static DocumentCompositionRevision GetRevisionByRevisionPointId(this DocumentComposition entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<DocumentCompositionRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<DocumentCompositionRevision> GetDeletedEntities(this DocumentComposition entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<DocumentCompositionRevision>(session, projectUuid);
        }
    }
}
