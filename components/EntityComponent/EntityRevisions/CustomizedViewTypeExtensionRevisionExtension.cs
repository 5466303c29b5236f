using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="CustomizedViewTypeExtension"/>.
    /// </summary>
    public static class CustomizedViewTypeExtensionRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static CustomizedViewTypeExtensionRevision GetLastRevision(this CustomizedViewTypeExtension entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<CustomizedViewTypeExtensionRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static CustomizedViewTypeExtensionRevision GetRevisionByRevisionPointId(this CustomizedViewTypeExtension entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<CustomizedViewTypeExtensionRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<CustomizedViewTypeExtensionRevision> GetDeletedEntities(this CustomizedViewTypeExtension entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<CustomizedViewTypeExtensionRevision>(session, projectUuid);
        }
    }
}
