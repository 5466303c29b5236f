/*
 * A diagram element that stands for a semantic element and keeps its own list of named, typed
 * property values.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IDiagramElement : IElement
    {
        public IDiagramElement()
        {
            // Starts empty, so a new element can take properties without a null check; each
            // property points back through its DiagramElement, which adding to this list does not
            // set.
            DiagramElementProperties = new List<IDiagramElementProperty>();
        }

        public virtual IList<IDiagramElementProperty> DiagramElementProperties { get; set; }

        public virtual IElement SemanticElement { get; set; }

        public virtual string SubtypeName { get; set; } = string.Empty;
    }
}
