using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="CustomizedViewTypeComposition"/>.
    /// </summary>
    public static class CustomizedViewTypeCompositionRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static CustomizedViewTypeCompositionRevision GetLastRevision(this CustomizedViewTypeComposition entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<CustomizedViewTypeCompositionRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static CustomizedViewTypeCompositionRevision GetRevisionByRevisionPointId(this CustomizedViewTypeComposition entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<CustomizedViewTypeCompositionRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<CustomizedViewTypeCompositionRevision> GetDeletedEntities(this CustomizedViewTypeComposition entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<CustomizedViewTypeCompositionRevision>(session, projectUuid);
        }
    }
}
