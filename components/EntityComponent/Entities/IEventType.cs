/*
 * An event type that belongs to a state machine and may carry a stereotype; it is not an IElement,
 * so it has its own identity fields.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IEventType
    {
        public IEventType()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual string Name { get; set; } = string.Empty;

        /// <summary>
        /// Listed in IStateMachine.Events, but this back-reference is assigned independently of
        /// that list.
        /// </summary>
        public virtual IStateMachine StateMachine { get; set; }

        public virtual IStereoType StereoType { get; set; }
    }
}
