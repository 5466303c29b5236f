using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="CustomizedViewAttribute"/>.
    /// </summary>
    public static class CustomizedViewAttributeRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static CustomizedViewAttributeRevision GetLastRevision(this CustomizedViewAttribute entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<CustomizedViewAttributeRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static CustomizedViewAttributeRevision GetRevisionByRevisionPointId(this CustomizedViewAttribute entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<CustomizedViewAttributeRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<CustomizedViewAttributeRevision> GetDeletedEntities(this CustomizedViewAttribute entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<CustomizedViewAttributeRevision>(session, projectUuid);
        }
    }
}
