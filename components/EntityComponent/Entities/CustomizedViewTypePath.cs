/*
 * A node of customized view type paths that links to its owning view type, a parent node and its
 * own child list. The constructor starts the child list empty, and the parent link is null on a
 * new node.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class CustomizedViewTypePath
    {
        public CustomizedViewTypePath()
        {
            CustomizedViewTypePaths = new List<CustomizedViewTypePath>();
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual Guid CustomizedPathUuid { get; set; }

        public virtual CustomizedViewType CustomizedViewType { get; set; }

        public virtual IList<CustomizedViewTypePath> CustomizedViewTypePaths { get; set; }

        /// <summary>
        /// Setting this does not add the node to the parent's CustomizedViewTypePaths, so the
        /// caller must keep both sides in step.
        /// </summary>
        public virtual CustomizedViewTypePath ParentCustomizedViewTypePath { get; set; }

        public virtual Guid PathUuid { get; set; }
    }
}
