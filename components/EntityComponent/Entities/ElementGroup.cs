/*
 * Element that groups other elements: GroupItems holds the entries and ElementGroupCriteria the
 * stereotype criteria, both empty lists on a new group, while Constraint and Content are free
 * strings.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ElementGroup : IElement
    {
        public ElementGroup()
        {
            ElementGroupCriteria = new List<ElementGroupCriterion>();
            GroupItems = new List<ElementGroupItem>();
        }

        public virtual string Constraint { get; set; }

        public virtual string Content { get; set; }

        public virtual IList<ElementGroupCriterion> ElementGroupCriteria { get; set; }

        public virtual IList<ElementGroupItem> GroupItems { get; set; }
    }
}
