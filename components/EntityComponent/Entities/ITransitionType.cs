/*
 * A transition between two elements, held as the client and server of a depends relationship, with
 * an event type, actions, guards, context-menu data and per-group availabilities.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ITransitionType : IDependsRelationship
    {
        public ITransitionType()
        {
            // Three lists start empty; actions and guards point back through ParentAsTransition
            // and TransitionType, which adding to these lists does not set.
            Actions = new List<IStateMachineAction>();
            Guards = new List<IStateMachineGuard>();
            ProjectGroupAvailabilities = new List<ProjectGroupTransitionTypeAvailibility>();
        }

        public virtual IList<IStateMachineAction> Actions { get; set; }

        public virtual byte[] ContextMenuCommandIcon { get; set; }

        public virtual string ContextMenuGroupName { get; set; }

        public virtual string ErrorDescription { get; set; }

        public virtual IEventType EventType { get; set; }

        public virtual IList<IStateMachineGuard> Guards { get; set; }

        public virtual bool IsHidden { get; set; }

        public virtual bool IsInternal { get; set; }

        public virtual bool IsTopLevelCommandInContextMenu { get; set; }

        public virtual string Localizations { get; set; }

        public virtual IList<ProjectGroupTransitionTypeAvailibility> ProjectGroupAvailabilities { get; set; }

        /// <summary>
        /// Stored as a long; nothing here orders transitions by it.
        /// </summary>
        public virtual long Weight { get; set; }
    }
}
