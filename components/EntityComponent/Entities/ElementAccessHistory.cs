/*
 * Collects the element accesses of one project user and starts ElementAccesses as an empty list;
 * adding an ElementAccess here does not set that entry's ElementAccessHistory back-reference.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ElementAccessHistory
    {
        public ElementAccessHistory()
        {
            ElementAccesses = new List<ElementAccess>();
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual bool Stub { get; set; }

        public virtual IList<ElementAccess> ElementAccesses { get; set; }

        public virtual ProjectUser ProjectUser { get; set; }
    }
}
