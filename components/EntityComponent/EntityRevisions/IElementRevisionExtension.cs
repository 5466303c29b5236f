using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IElement"/>.
    /// </summary>
    public static class IElementRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IElementRevision GetLastRevision(this IElement entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IElementRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IElementRevision GetRevisionByRevisionPointId(this IElement entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IElementRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IElementRevision> GetDeletedEntities(this IElement entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IElementRevision>(session, projectUuid);
        }
    }
}
