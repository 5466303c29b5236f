using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ElementGroupCriterion"/>.
    /// </summary>
    public static class ElementGroupCriterionRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ElementGroupCriterionRevision GetLastRevision(this ElementGroupCriterion entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ElementGroupCriterionRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ElementGroupCriterionRevision GetRevisionByRevisionPointId(this ElementGroupCriterion entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ElementGroupCriterionRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ElementGroupCriterionRevision> GetDeletedEntities(this ElementGroupCriterion entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ElementGroupCriterionRevision>(session, projectUuid);
        }
    }
}
