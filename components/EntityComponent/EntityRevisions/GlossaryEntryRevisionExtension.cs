using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="GlossaryEntry"/>.
    /// </summary>
    public static class GlossaryEntryRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static GlossaryEntryRevision GetLastRevision(this GlossaryEntry entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<GlossaryEntryRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static GlossaryEntryRevision GetRevisionByRevisionPointId(this GlossaryEntry entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<GlossaryEntryRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<GlossaryEntryRevision> GetDeletedEntities(this GlossaryEntry entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<GlossaryEntryRevision>(session, projectUuid);
        }
    }
}
