using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ProfileViewTypeComposition"/>.
    /// </summary>
    public static class ProfileViewTypeCompositionRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ProfileViewTypeCompositionRevision GetLastRevision(this ProfileViewTypeComposition entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ProfileViewTypeCompositionRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ProfileViewTypeCompositionRevision GetRevisionByRevisionPointId(this ProfileViewTypeComposition entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ProfileViewTypeCompositionRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ProfileViewTypeCompositionRevision> GetDeletedEntities(this ProfileViewTypeComposition entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ProfileViewTypeCompositionRevision>(session, projectUuid);
        }
    }
}
