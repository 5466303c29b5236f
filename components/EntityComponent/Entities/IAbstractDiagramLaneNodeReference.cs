/*
 * Diagram element that refers to one lane.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IAbstractDiagramLaneNodeReference : IDiagramElement
    {
        public IAbstractDiagramLaneNodeReference()
        {
        }

        public virtual IAbstractDiagramLane AbstractDiagramLane { get; set; }
    }
}
