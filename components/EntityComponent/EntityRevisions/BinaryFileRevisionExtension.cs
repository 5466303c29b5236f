using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="BinaryFile"/>.
    /// </summary>
    public static class BinaryFileRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static BinaryFileRevision GetLastRevision(this BinaryFile entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<BinaryFileRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static BinaryFileRevision GetRevisionByRevisionPointId(this BinaryFile entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<BinaryFileRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<BinaryFileRevision> GetDeletedEntities(this BinaryFile entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<BinaryFileRevision>(session, projectUuid);
        }
    }
}
