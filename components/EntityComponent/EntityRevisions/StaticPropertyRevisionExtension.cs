using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="StaticProperty"/>.
    /// </summary>
    public static class StaticPropertyRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static StaticPropertyRevision GetLastRevision(this StaticProperty entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<StaticPropertyRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static StaticPropertyRevision GetRevisionByRevisionPointId(this StaticProperty entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<StaticPropertyRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<StaticPropertyRevision> GetDeletedEntities(this StaticProperty entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<StaticPropertyRevision>(session, projectUuid);
        }
    }
}
