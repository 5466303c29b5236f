using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="DocumentTemplateComposition"/>.
    /// </summary>
    public static class DocumentTemplateCompositionRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static DocumentTemplateCompositionRevision GetLastRevision(this DocumentTemplateComposition entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<DocumentTemplateCompositionRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static DocumentTemplateCompositionRevision GetRevisionByRevisionPointId(this DocumentTemplateComposition entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<DocumentTemplateCompositionRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<DocumentTemplateCompositionRevision> GetDeletedEntities(this DocumentTemplateComposition entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<DocumentTemplateCompositionRevision>(session, projectUuid);
        }
    }
}
