/*
 * Diagram node with position, size, z-order, expanded state and compartment heights stored as
 * text.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IAbstractDiagramNode : IDiagramElement
    {
        public IAbstractDiagramNode()
        {
        }

        public virtual double Height { get; set; }

        public virtual bool IsExpanded { get; set; }

        public virtual string RelativeCompartmentHeightsAsString { get; set; }

        public virtual double Width { get; set; }

        public virtual double X { get; set; }

        public virtual double Y { get; set; }

        public virtual long ZIndex { get; set; }
    }
}
