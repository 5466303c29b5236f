using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="FormReference"/>.
    /// </summary>
    public static class FormReferenceRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static FormReferenceRevision GetLastRevision(this FormReference entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<FormReferenceRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static FormReferenceRevision GetRevisionByRevisionPointId(this FormReference entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<FormReferenceRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<FormReferenceRevision> GetDeletedEntities(this FormReference entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<FormReferenceRevision>(session, projectUuid);
        }
    }
}
