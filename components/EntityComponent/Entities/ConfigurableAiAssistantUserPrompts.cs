/*
 * Holds the UserPrompt list that one ProjectUser keeps for one ConfigurableAiAssistant.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ConfigurableAiAssistantUserPrompts
    {
        public ConfigurableAiAssistantUserPrompts()
        {
            // Starts empty, not null, so prompts can be added straight after construction.
            UserPrompts = new List<UserPrompt>();
        }

        /// <summary>
        /// Has Stub but no Version, unlike many entities here.
        /// </summary>
        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual bool Stub { get; set; }

        public virtual ConfigurableAiAssistant ConfigurableAiAssistant { get; set; }

        public virtual ProjectUser ProjectUser { get; set; }

        public virtual IList<UserPrompt> UserPrompts { get; set; }
    }
}
