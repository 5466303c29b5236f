/*
 * Stores one prompt text inside a ConfigurableAiAssistantUserPrompts container, with the time it
 * was last used.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class UserPrompt
    {
        public UserPrompt()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual bool Stub { get; set; }

        public virtual ConfigurableAiAssistantUserPrompts Container { get; set; }

        /// <summary>
        /// A non-nullable DateTime, so a new prompt holds DateTime.MinValue until set.
        /// </summary>
        public virtual DateTime LastUsed { get; set; }

        public virtual string Prompt { get; set; } = string.Empty;
    }
}
