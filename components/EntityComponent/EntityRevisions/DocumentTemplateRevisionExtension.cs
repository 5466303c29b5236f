using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="DocumentTemplate"/>.
    /// </summary>
    public static class DocumentTemplateRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static DocumentTemplateRevision GetLastRevision(this DocumentTemplate entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<DocumentTemplateRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static DocumentTemplateRevision GetRevisionByRevisionPointId(this DocumentTemplate entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<DocumentTemplateRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<DocumentTemplateRevision> GetDeletedEntities(this DocumentTemplate entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<DocumentTemplateRevision>(session, projectUuid);
        }
    }
}
