using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="VariationPoint"/>.
    /// </summary>
    public static class VariationPointRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static VariationPointRevision GetLastRevision(this VariationPoint entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<VariationPointRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static VariationPointRevision GetRevisionByRevisionPointId(this VariationPoint entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<VariationPointRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<VariationPointRevision> GetDeletedEntities(this VariationPoint entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<VariationPointRevision>(session, projectUuid);
        }
    }
}
