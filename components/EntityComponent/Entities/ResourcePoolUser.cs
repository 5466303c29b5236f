/*
 * Membership of a User in a ResourcePool, with calendars (the list starts empty) and a relative
 * availability.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ResourcePoolUser : IElement
    {
        public ResourcePoolUser()
        {
            Calendars = new List<Calendar>();
        }

        public virtual IList<Calendar> Calendars { get; set; }

        /// <summary>
        /// A long here but a double in ProjectGroupMember, so fractional values cannot be stored in
        /// this one.
        /// </summary>
        public virtual long RelativeAvailability { get; set; }

        public virtual ResourcePool ResourcePool { get; set; }

        public virtual User User { get; set; }
    }
}
