using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ConfigurableAiAssistantCommand"/>.
    /// </summary>
    public static class ConfigurableAiAssistantCommandRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ConfigurableAiAssistantCommandRevision GetLastRevision(this ConfigurableAiAssistantCommand entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ConfigurableAiAssistantCommandRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ConfigurableAiAssistantCommandRevision GetRevisionByRevisionPointId(this ConfigurableAiAssistantCommand entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ConfigurableAiAssistantCommandRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ConfigurableAiAssistantCommandRevision> GetDeletedEntities(this ConfigurableAiAssistantCommand entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ConfigurableAiAssistantCommandRevision>(session, projectUuid);
        }
    }
}
