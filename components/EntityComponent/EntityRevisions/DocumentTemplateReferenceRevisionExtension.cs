using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="DocumentTemplateReference"/>.
    /// </summary>
    public static class DocumentTemplateReferenceRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static DocumentTemplateReferenceRevision GetLastRevision(this DocumentTemplateReference entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<DocumentTemplateReferenceRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static DocumentTemplateReferenceRevision GetRevisionByRevisionPointId(this DocumentTemplateReference entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<DocumentTemplateReferenceRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<DocumentTemplateReferenceRevision> GetDeletedEntities(this DocumentTemplateReference entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<DocumentTemplateReferenceRevision>(session, projectUuid);
        }
    }
}
