using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IGeneralisation"/>.
    /// </summary>
    public static class IGeneralisationRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IGeneralisationRevision GetLastRevision(this IGeneralisation entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IGeneralisationRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IGeneralisationRevision GetRevisionByRevisionPointId(this IGeneralisation entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IGeneralisationRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IGeneralisationRevision> GetDeletedEntities(this IGeneralisation entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IGeneralisationRevision>(session, projectUuid);
        }
    }
}
