using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="DatabaseUser"/>.
    /// </summary>
    public static class DatabaseUserRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static DatabaseUserRevision GetLastRevision(this DatabaseUser entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<DatabaseUserRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static DatabaseUserRevision GetRevisionByRevisionPointId(this DatabaseUser entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<DatabaseUserRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<DatabaseUserRevision> GetDeletedEntities(this DatabaseUser entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<DatabaseUserRevision>(session, projectUuid);
        }
    }
}
