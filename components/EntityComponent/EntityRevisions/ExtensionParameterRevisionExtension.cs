using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ExtensionParameter"/>.
    /// </summary>
    public static class ExtensionParameterRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ExtensionParameterRevision GetLastRevision(this ExtensionParameter entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ExtensionParameterRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ExtensionParameterRevision GetRevisionByRevisionPointId(this ExtensionParameter entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ExtensionParameterRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ExtensionParameterRevision> GetDeletedEntities(this ExtensionParameter entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ExtensionParameterRevision>(session, projectUuid);
        }
    }
}
