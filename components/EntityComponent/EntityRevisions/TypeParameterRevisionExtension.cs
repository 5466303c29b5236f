using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="TypeParameter"/>.
    /// </summary>
    public static class TypeParameterRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static TypeParameterRevision GetLastRevision(this TypeParameter entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<TypeParameterRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static TypeParameterRevision GetRevisionByRevisionPointId(this TypeParameter entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<TypeParameterRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<TypeParameterRevision> GetDeletedEntities(this TypeParameter entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<TypeParameterRevision>(session, projectUuid);
        }
    }
}
