using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ExtensionCommand"/>.
    /// </summary>
    public static class ExtensionCommandRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ExtensionCommandRevision GetLastRevision(this ExtensionCommand entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ExtensionCommandRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ExtensionCommandRevision GetRevisionByRevisionPointId(this ExtensionCommand entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ExtensionCommandRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ExtensionCommandRevision> GetDeletedEntities(this ExtensionCommand entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ExtensionCommandRevision>(session, projectUuid);
        }
    }
}
