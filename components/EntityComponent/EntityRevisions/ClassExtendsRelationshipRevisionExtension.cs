using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ClassExtendsRelationship"/>.
    /// </summary>
    public static class ClassExtendsRelationshipRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ClassExtendsRelationshipRevision GetLastRevision(this ClassExtendsRelationship entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ClassExtendsRelationshipRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ClassExtendsRelationshipRevision GetRevisionByRevisionPointId(this ClassExtendsRelationship entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ClassExtendsRelationshipRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ClassExtendsRelationshipRevision> GetDeletedEntities(this ClassExtendsRelationship entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ClassExtendsRelationshipRevision>(session, projectUuid);
        }
    }
}
