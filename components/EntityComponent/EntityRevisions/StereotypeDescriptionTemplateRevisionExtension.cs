using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="StereotypeDescriptionTemplate"/>.
    /// </summary>
    public static class StereotypeDescriptionTemplateRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static StereotypeDescriptionTemplateRevision GetLastRevision(this StereotypeDescriptionTemplate entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<StereotypeDescriptionTemplateRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static StereotypeDescriptionTemplateRevision GetRevisionByRevisionPointId(this StereotypeDescriptionTemplate entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<StereotypeDescriptionTemplateRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<StereotypeDescriptionTemplateRevision> GetDeletedEntities(this StereotypeDescriptionTemplate entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<StereotypeDescriptionTemplateRevision>(session, projectUuid);
        }
    }
}
