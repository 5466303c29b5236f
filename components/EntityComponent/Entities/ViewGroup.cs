/*
 * Element for a group of views with colours, an icon size and a position. It belongs to a project,
 * a project user and a user organization, and is linked to project groups through
 * ViewGroupProjectGroup entries.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ViewGroup : IElement
    {
        public ViewGroup()
        {
            // Starts empty, so project group links can be added at once.
            ViewGroupProjectGroups = new List<ViewGroupProjectGroup>();
        }

        /// <summary>
        /// Colours are stored as plain long values.
        /// </summary>
        public virtual long BackColor { get; set; }

        public virtual long CreateForNewProjectUsers { get; set; }

        public virtual long ForeColor { get; set; }

        public virtual long IconSize { get; set; }

        public virtual bool IsTemplate { get; set; }

        public virtual long Position { get; set; }

        public virtual Project Project { get; set; }

        public virtual ProjectUser ProjectUser { get; set; }

        public virtual Organization UserOrganization { get; set; }

        public virtual IList<ViewGroupProjectGroup> ViewGroupProjectGroups { get; set; }
    }
}
