/*
 * Exposes a ConfigurableAiAssistant as a context-menu command for one stereotype within a Project.
 * It has a name, menu group, weight, icon, localizations and a top-level flag.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ConfigurableAiAssistantCommand
    {
        public ConfigurableAiAssistantCommand()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        /// <summary>
        /// ConfigurableAiAssistant has no collection of commands, so this link exists only on this
        /// side.
        /// </summary>
        public virtual ConfigurableAiAssistant ConfigurableAiAssistant { get; set; }

        public virtual string ContextMenuGroupName { get; set; } = string.Empty;

        public virtual byte[] Icon { get; set; }

        public virtual bool IsTopLevelCommandInContextMenu { get; set; }

        public virtual string Localizations { get; set; }

        public virtual string Name { get; set; } = string.Empty;

        public virtual Project Project { get; set; }

        public virtual IStereoType StereoType { get; set; }

        public virtual long Weight { get; set; }
    }
}
