using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="FromCodeReference"/>.
    /// </summary>
    public static class FromCodeReferenceRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static FromCodeReferenceRevision GetLastRevision(this FromCodeReference entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<FromCodeReferenceRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static FromCodeReferenceRevision GetRevisionByRevisionPointId(this FromCodeReference entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<FromCodeReferenceRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<FromCodeReferenceRevision> GetDeletedEntities(this FromCodeReference entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<FromCodeReferenceRevision>(session, projectUuid);
        }
    }
}
