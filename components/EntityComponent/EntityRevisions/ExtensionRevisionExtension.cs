using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="Extension"/>.
    /// </summary>
    public static class ExtensionRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ExtensionRevision GetLastRevision(this Extension entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ExtensionRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ExtensionRevision GetRevisionByRevisionPointId(this Extension entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ExtensionRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ExtensionRevision> GetDeletedEntities(this Extension entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ExtensionRevision>(session, projectUuid);
        }
    }
}
