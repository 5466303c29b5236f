using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IStereoType"/>.
    /// </summary>
    public static class IStereoTypeRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IStereoTypeRevision GetLastRevision(this IStereoType entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IStereoTypeRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IStereoTypeRevision GetRevisionByRevisionPointId(this IStereoType entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IStereoTypeRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IStereoTypeRevision> GetDeletedEntities(this IStereoType entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IStereoTypeRevision>(session, projectUuid);
        }
    }
}
