/*
 * Describes a form element: its context query and stereotype, how its create and edit commands
 * appear (menu group, weight, icon bytes, top-level flag, localization text), its execution and
 * usage kinds, its layout text and whether it is the default. Only FormLayout starts as an empty
 * string; the other reference properties start as null.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class Form : IElement
    {
        public Form()
        {
        }

        public virtual QueryInstance ContextQueryInstance { get; set; }

        public virtual IStereoType ContextStereoType { get; set; }

        /// <summary>
        /// The Create* and Edit* properties come in matching sets of five, one set per command.
        /// </summary>
        public virtual string CreateCommandContextMenuGroupName { get; set; }

        public virtual long CreateCommandContextMenuWeight { get; set; }

        public virtual byte[] CreateCommandIcon { get; set; }

        public virtual bool CreateCommandIsTopLevelCommandInContextMenu { get; set; }

        public virtual string CreateCommandLocalizations { get; set; }

        public virtual string EditCommandContextMenuGroupName { get; set; }

        public virtual long EditCommandContextMenuWeight { get; set; }

        public virtual byte[] EditCommandIcon { get; set; }

        public virtual bool EditCommandIsTopLevelCommandInContextMenu { get; set; }

        public virtual string EditCommandLocalizations { get; set; }

        public virtual FormExecutionKind FormExecutionKind { get; set; }

        public virtual string FormLayout { get; set; } = string.Empty;

        public virtual bool IsDefault { get; set; }

        public virtual FormUsageKind UsageKind { get; set; }
    }
}
