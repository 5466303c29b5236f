using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="SoftwareProduct"/>.
    /// </summary>
    public static class SoftwareProductRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static SoftwareProductRevision GetLastRevision(this SoftwareProduct entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<SoftwareProductRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static SoftwareProductRevision GetRevisionByRevisionPointId(this SoftwareProduct entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<SoftwareProductRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<SoftwareProductRevision> GetDeletedEntities(this SoftwareProduct entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<SoftwareProductRevision>(session, projectUuid);
        }
    }
}
