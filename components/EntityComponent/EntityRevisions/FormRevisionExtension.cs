using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="Form"/>.
    /// </summary>
    public static class FormRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static FormRevision GetLastRevision(this Form entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<FormRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static FormRevision GetRevisionByRevisionPointId(this Form entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<FormRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<FormRevision> GetDeletedEntities(this Form entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<FormRevision>(session, projectUuid);
        }
    }
}
