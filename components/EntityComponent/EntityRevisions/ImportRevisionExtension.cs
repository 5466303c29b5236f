using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="Import"/>.
    /// </summary>
    public static class ImportRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ImportRevision GetLastRevision(this Import entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ImportRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ImportRevision GetRevisionByRevisionPointId(this Import entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ImportRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ImportRevision> GetDeletedEntities(this Import entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ImportRevision>(session, projectUuid);
        }
    }
}
