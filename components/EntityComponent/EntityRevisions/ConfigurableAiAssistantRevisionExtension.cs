using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ConfigurableAiAssistant"/>.
    /// </summary>
    public static class ConfigurableAiAssistantRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ConfigurableAiAssistantRevision GetLastRevision(this ConfigurableAiAssistant entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ConfigurableAiAssistantRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ConfigurableAiAssistantRevision GetRevisionByRevisionPointId(this ConfigurableAiAssistant entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ConfigurableAiAssistantRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ConfigurableAiAssistantRevision> GetDeletedEntities(this ConfigurableAiAssistant entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ConfigurableAiAssistantRevision>(session, projectUuid);
        }
    }
}
