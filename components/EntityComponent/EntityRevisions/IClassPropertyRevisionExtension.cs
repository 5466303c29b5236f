using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IClassProperty"/>.
    /// </summary>
    public static class IClassPropertyRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IClassPropertyRevision GetLastRevision(this IClassProperty entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IClassPropertyRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IClassPropertyRevision GetRevisionByRevisionPointId(this IClassProperty entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IClassPropertyRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IClassPropertyRevision> GetDeletedEntities(this IClassProperty entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IClassPropertyRevision>(session, projectUuid);
        }
    }
}
