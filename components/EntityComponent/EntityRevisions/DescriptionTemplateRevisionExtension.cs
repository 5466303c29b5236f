using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="DescriptionTemplate"/>.
    /// </summary>
    public static class DescriptionTemplateRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static DescriptionTemplateRevision GetLastRevision(this DescriptionTemplate entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<DescriptionTemplateRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static DescriptionTemplateRevision GetRevisionByRevisionPointId(this DescriptionTemplate entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<DescriptionTemplateRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<DescriptionTemplateRevision> GetDeletedEntities(this DescriptionTemplate entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<DescriptionTemplateRevision>(session, projectUuid);
        }
    }
}
