using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="Glossary"/>.
    /// </summary>
    public static class GlossaryRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static GlossaryRevision GetLastRevision(this Glossary entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<GlossaryRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static GlossaryRevision GetRevisionByRevisionPointId(this Glossary entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<GlossaryRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<GlossaryRevision> GetDeletedEntities(this Glossary entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<GlossaryRevision>(session, projectUuid);
        }
    }
}
