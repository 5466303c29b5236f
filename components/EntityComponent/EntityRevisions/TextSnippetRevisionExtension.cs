using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="TextSnippet"/>.
    /// </summary>
    public static class TextSnippetRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static TextSnippetRevision GetLastRevision(this TextSnippet entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<TextSnippetRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static TextSnippetRevision GetRevisionByRevisionPointId(this TextSnippet entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<TextSnippetRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<TextSnippetRevision> GetDeletedEntities(this TextSnippet entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<TextSnippetRevision>(session, projectUuid);
        }
    }
}
