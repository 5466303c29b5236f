/*
 * Configures a pattern and the command that applies it: context menu group, weight, icon bytes,
 * top-level flag and localizations, and whether it applies without a dialog. It also names the
 * element or form to edit afterwards. Each PatternElementConfiguration in the list refers back to
 * its Pattern and carries a Position. The constructor starts the list empty, and adding to it sets
 * neither of those.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class Pattern : IElement
    {
        public Pattern()
        {
            PatternElementConfigurations = new List<PatternElementConfiguration>();
        }

        public virtual string ApplyCommandContextMenuGroupName { get; set; }

        public virtual long ApplyCommandContextMenuWeight { get; set; }

        public virtual byte[] ApplyCommandIcon { get; set; }

        public virtual bool ApplyCommandIsTopLevelCommandInContextMenu { get; set; }

        public virtual string ApplyCommandLocalizations { get; set; }

        public virtual bool ApplyWithoutDialog { get; set; }

        public virtual IStereoType ContextStereoType { get; set; }

        public virtual IElement ElementToEditAfterApplyPattern { get; set; }

        public virtual Form FormToEditAfterApplyPattern { get; set; }

        public virtual IList<PatternElementConfiguration> PatternElementConfigurations { get; set; }

        public virtual PatternKind PatternKind { get; set; }

        public virtual string PlaceholderConfiguration { get; set; }

        public virtual string Rationale { get; set; }
    }
}
