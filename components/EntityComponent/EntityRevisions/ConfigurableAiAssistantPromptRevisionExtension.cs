using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ConfigurableAiAssistantPrompt"/>.
    /// </summary>
    public static class ConfigurableAiAssistantPromptRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ConfigurableAiAssistantPromptRevision GetLastRevision(this ConfigurableAiAssistantPrompt entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ConfigurableAiAssistantPromptRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ConfigurableAiAssistantPromptRevision GetRevisionByRevisionPointId(this ConfigurableAiAssistantPrompt entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ConfigurableAiAssistantPromptRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ConfigurableAiAssistantPromptRevision> GetDeletedEntities(this ConfigurableAiAssistantPrompt entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ConfigurableAiAssistantPromptRevision>(session, projectUuid);
        }
    }
}
