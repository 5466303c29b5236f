using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ExtensionSchema"/>.
    /// </summary>
    public static class ExtensionSchemaRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ExtensionSchemaRevision GetLastRevision(this ExtensionSchema entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ExtensionSchemaRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ExtensionSchemaRevision GetRevisionByRevisionPointId(this ExtensionSchema entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ExtensionSchemaRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ExtensionSchemaRevision> GetDeletedEntities(this ExtensionSchema entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ExtensionSchemaRevision>(session, projectUuid);
        }
    }
}
