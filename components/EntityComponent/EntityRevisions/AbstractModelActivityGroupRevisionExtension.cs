using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="AbstractModelActivityGroup"/>.
    /// </summary>
    public static class AbstractModelActivityGroupRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static AbstractModelActivityGroupRevision GetLastRevision(this AbstractModelActivityGroup entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<AbstractModelActivityGroupRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static AbstractModelActivityGroupRevision GetRevisionByRevisionPointId(this AbstractModelActivityGroup entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<AbstractModelActivityGroupRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<AbstractModelActivityGroupRevision> GetDeletedEntities(this AbstractModelActivityGroup entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<AbstractModelActivityGroupRevision>(session, projectUuid);
        }
    }
}
