using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ICode"/>.
    /// </summary>
    public static class ICodeRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ICodeRevision GetLastRevision(this ICode entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ICodeRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ICodeRevision GetRevisionByRevisionPointId(this ICode entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ICodeRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ICodeRevision> GetDeletedEntities(this ICode entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ICodeRevision>(session, projectUuid);
        }
    }
}
