/*
 * A dependency relationship that lists the states it accepts and flags whether it is an input.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ActivityPort : IDependsRelationship
    {
        public ActivityPort()
        {
            // Starts empty, not null.
            AcceptedActivityPortStates = new List<AcceptedActivityPortState>();
        }

        public virtual IList<AcceptedActivityPortState> AcceptedActivityPortStates { get; set; }

        public virtual bool IsInput { get; set; }
    }
}
