using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="VariationAsset"/>.
    /// </summary>
    public static class VariationAssetRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static VariationAssetRevision GetLastRevision(this VariationAsset entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<VariationAssetRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static VariationAssetRevision GetRevisionByRevisionPointId(this VariationAsset entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<VariationAssetRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<VariationAssetRevision> GetDeletedEntities(this VariationAsset entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<VariationAssetRevision>(session, projectUuid);
        }
    }
}
