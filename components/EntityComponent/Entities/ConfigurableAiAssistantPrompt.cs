/*
 * Holds one prompt step in a ConfigurableAiAssistant's ConfiguredChainOfThought list.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ConfigurableAiAssistantPrompt
    {
        public ConfigurableAiAssistantPrompt()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual ConfigurableAiAssistant ConfigurableAiAssistant { get; set; }

        /// <summary>
        /// Stored per prompt and not derived from the item's index in the assistant's list.
        /// </summary>
        public virtual long Position { get; set; }

        /// <summary>
        /// Starts as an empty string, not null.
        /// </summary>
        public virtual string Prompt { get; set; } = string.Empty;
    }
}
