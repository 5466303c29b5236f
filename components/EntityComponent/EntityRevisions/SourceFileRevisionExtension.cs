using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="SourceFile"/>.
    /// </summary>
    public static class SourceFileRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static SourceFileRevision GetLastRevision(this SourceFile entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<SourceFileRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static SourceFileRevision GetRevisionByRevisionPointId(this SourceFile entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<SourceFileRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<SourceFileRevision> GetDeletedEntities(this SourceFile entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<SourceFileRevision>(session, projectUuid);
        }
    }
}
