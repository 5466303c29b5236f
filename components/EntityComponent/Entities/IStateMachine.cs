/*
 * A state machine element holding its event types, initial state, default event type and
 * stereotype behaviours, plus two option flags.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IStateMachine : IElement
    {
        public IStateMachine()
        {
            Events = new List<IEventType>();
            StereoTypeBehaviours = new List<StereoTypeBehaviour>();
        }

        public virtual bool AllowTriggeringMultipleStateTransitionsAtOnce { get; set; }

        public virtual bool CreateAutoRevisionForChanges { get; set; }

        /// <summary>
        /// Not checked against Events, so it may name an event type outside that list or be null.
        /// </summary>
        public virtual IEventType DefaultEventType { get; set; }

        public virtual IList<IEventType> Events { get; set; }

        public virtual IStateElement InitialState { get; set; }

        public virtual string Note { get; set; }

        public virtual IList<StereoTypeBehaviour> StereoTypeBehaviours { get; set; }
    }
}
