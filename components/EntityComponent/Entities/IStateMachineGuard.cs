/*
 * A guard on a transition, naming a type by FullTypeName, with XML configuration and an error
 * description.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IStateMachineGuard
    {
        public IStateMachineGuard()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual string ErrorDescription { get; set; }

        public virtual string FullTypeName { get; set; } = string.Empty;

        /// <summary>
        /// Back-reference to the transition whose Guards list holds this guard; it is set
        /// separately from that list.
        /// </summary>
        public virtual ITransitionType TransitionType { get; set; }

        /// <summary>
        /// Empty by default, while ErrorDescription starts null.
        /// </summary>
        public virtual string XmlConfiguration { get; set; } = string.Empty;
    }
}
