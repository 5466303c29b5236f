/*
 * Groups components, property types and stereotypes under a profile, with built-in, global and
 * private flags and an owning organization or project. The constructor creates the three lists
 * empty. Each item type refers back to its Profile, and adding an item to a list does not set that
 * reference.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class Profile : IElement
    {
        public Profile()
        {
            ProfileComponents = new List<ProfileComponent>();
            ProfilePropertyTypes = new List<ProfilePropertyType>();
            ProfileStereoTypes = new List<ProfileStereoType>();
        }

        public virtual bool IsBuildIn { get; set; }

        public virtual bool IsGlobal { get; set; }

        public virtual bool IsPrivate { get; set; }

        public virtual Organization Organization { get; set; }

        public virtual IList<ProfileComponent> ProfileComponents { get; set; }

        public virtual IList<ProfilePropertyType> ProfilePropertyTypes { get; set; }

        public virtual IList<ProfileStereoType> ProfileStereoTypes { get; set; }

        public virtual Project Project { get; set; }
    }
}
