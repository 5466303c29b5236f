using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="CustomizedViewTypeContext"/>.
    /// </summary>
    public static class CustomizedViewTypeContextRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static CustomizedViewTypeContextRevision GetLastRevision(this CustomizedViewTypeContext entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<CustomizedViewTypeContextRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static CustomizedViewTypeContextRevision GetRevisionByRevisionPointId(this CustomizedViewTypeContext entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<CustomizedViewTypeContextRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<CustomizedViewTypeContextRevision> GetDeletedEntities(this CustomizedViewTypeContext entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<CustomizedViewTypeContextRevision>(session, projectUuid);
        }
    }
}
