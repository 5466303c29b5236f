using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IParameter"/>.
    /// </summary>
    public static class IParameterRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IParameterRevision GetLastRevision(this IParameter entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IParameterRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IParameterRevision GetRevisionByRevisionPointId(this IParameter entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IParameterRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IParameterRevision> GetDeletedEntities(this IParameter entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IParameterRevision>(session, projectUuid);
        }
    }
}
