using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="AvailableDocumentTemplateForStereotype"/>.
    /// </summary>
    public static class AvailableDocumentTemplateForStereotypeRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static AvailableDocumentTemplateForStereotypeRevision GetLastRevision(this AvailableDocumentTemplateForStereotype entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<AvailableDocumentTemplateForStereotypeRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static AvailableDocumentTemplateForStereotypeRevision GetRevisionByRevisionPointId(this AvailableDocumentTemplateForStereotype entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<AvailableDocumentTemplateForStereotypeRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<AvailableDocumentTemplateForStereotypeRevision> GetDeletedEntities(this AvailableDocumentTemplateForStereotype entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<AvailableDocumentTemplateForStereotypeRevision>(session, projectUuid);
        }
    }
}
