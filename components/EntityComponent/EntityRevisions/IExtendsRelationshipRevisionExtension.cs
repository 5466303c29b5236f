using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="IExtendsRelationship"/>.
    /// </summary>
    public static class IExtendsRelationshipRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static IExtendsRelationshipRevision GetLastRevision(this IExtendsRelationship entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<IExtendsRelationshipRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static IExtendsRelationshipRevision GetRevisionByRevisionPointId(this IExtendsRelationship entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<IExtendsRelationshipRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<IExtendsRelationshipRevision> GetDeletedEntities(this IExtendsRelationship entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<IExtendsRelationshipRevision>(session, projectUuid);
        }
    }
}
