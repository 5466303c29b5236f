using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="DatabaseSchema"/>.
    /// </summary>
    public static class DatabaseSchemaRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static DatabaseSchemaRevision GetLastRevision(this DatabaseSchema entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<DatabaseSchemaRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static DatabaseSchemaRevision GetRevisionByRevisionPointId(this DatabaseSchema entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<DatabaseSchemaRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<DatabaseSchemaRevision> GetDeletedEntities(this DatabaseSchema entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<DatabaseSchemaRevision>(session, projectUuid);
        }
    }
}
