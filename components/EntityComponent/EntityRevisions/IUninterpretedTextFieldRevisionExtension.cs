using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IUninterpretedTextField"/>.
    /// </summary>
    public static class IUninterpretedTextFieldRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IUninterpretedTextFieldRevision GetLastRevision(this IUninterpretedTextField entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IUninterpretedTextFieldRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IUninterpretedTextFieldRevision GetRevisionByRevisionPointId(this IUninterpretedTextField entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IUninterpretedTextFieldRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IUninterpretedTextFieldRevision> GetDeletedEntities(this IUninterpretedTextField entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IUninterpretedTextFieldRevision>(session, projectUuid);
        }
    }
}
