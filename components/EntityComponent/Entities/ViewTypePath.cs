/*
 * Node in a tree of navigation paths for a view type. Each path names a navigation property and a
 * target element, points to its parent path and lists its child paths.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ViewTypePath
    {
        public ViewTypePath()
        {
            // The child list starts empty, while ParentViewTypePath stays null until set.
            ViewTypePaths = new List<ViewTypePath>();
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual bool Stub { get; set; }

        public virtual bool IsProfileRelevant { get; set; }

        public virtual string NavigationProperty { get; set; } = string.Empty;

        /// <summary>
        /// Parent and child list describe the same tree from both directions, and nothing here
        /// keeps them in step.
        /// </summary>
        public virtual ViewTypePath ParentViewTypePath { get; set; }

        public virtual Guid PathUuid { get; set; }

        public virtual string TargetElementFullName { get; set; } = string.Empty;

        public virtual ViewType ViewType { get; set; }

        public virtual IList<ViewTypePath> ViewTypePaths { get; set; }
    }
}
