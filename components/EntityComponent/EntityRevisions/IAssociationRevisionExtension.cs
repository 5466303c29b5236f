using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IAssociation"/>.
    /// </summary>
    public static class IAssociationRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IAssociationRevision GetLastRevision(this IAssociation entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IAssociationRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IAssociationRevision GetRevisionByRevisionPointId(this IAssociation entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IAssociationRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IAssociationRevision> GetDeletedEntities(this IAssociation entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IAssociationRevision>(session, projectUuid);
        }
    }
}
