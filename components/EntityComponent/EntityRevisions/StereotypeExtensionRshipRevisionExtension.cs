using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="StereotypeExtensionRship"/>.
    /// </summary>
    public static class StereotypeExtensionRshipRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static StereotypeExtensionRshipRevision GetLastRevision(this StereotypeExtensionRship entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<StereotypeExtensionRshipRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static StereotypeExtensionRshipRevision GetRevisionByRevisionPointId(this StereotypeExtensionRship entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<StereotypeExtensionRshipRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<StereotypeExtensionRshipRevision> GetDeletedEntities(this StereotypeExtensionRship entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<StereotypeExtensionRshipRevision>(session, projectUuid);
        }
    }
}
