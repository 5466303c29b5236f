using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="Variation"/>.
    /// </summary>
    public static class VariationRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static VariationRevision GetLastRevision(this Variation entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<VariationRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static VariationRevision GetRevisionByRevisionPointId(this Variation entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<VariationRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<VariationRevision> GetDeletedEntities(this Variation entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<VariationRevision>(session, projectUuid);
        }
    }
}
