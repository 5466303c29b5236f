/*
 * A state of a state machine, with an icon, a position, a note, a list of actions and a list of
 * access entries.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IState : IStateElement
    {
        public IState()
        {
            // Both lists start empty; each action points back through ParentAsState, which adding
            // to the list does not set.
            Actions = new List<IStateMachineAction>();
            StateAccess = new List<StateAccess>();
        }

        public virtual IList<IStateMachineAction> Actions { get; set; }

        public virtual byte[] Icon { get; set; }

        public virtual string Note { get; set; }

        public virtual long Position { get; set; }

        public virtual IList<StateAccess> StateAccess { get; set; }
    }
}
