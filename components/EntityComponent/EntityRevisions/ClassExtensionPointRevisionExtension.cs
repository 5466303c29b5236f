using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ClassExtensionPoint"/>.
    /// </summary>
    public static class ClassExtensionPointRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ClassExtensionPointRevision GetLastRevision(this ClassExtensionPoint entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ClassExtensionPointRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ClassExtensionPointRevision GetRevisionByRevisionPointId(this ClassExtensionPoint entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ClassExtensionPointRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ClassExtensionPointRevision> GetDeletedEntities(this ClassExtensionPoint entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ClassExtensionPointRevision>(session, projectUuid);
        }
    }
}
