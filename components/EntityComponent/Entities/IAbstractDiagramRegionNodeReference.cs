/*
 * Diagram element that refers to one region.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IAbstractDiagramRegionNodeReference : IDiagramElement
    {
        public IAbstractDiagramRegionNodeReference()
        {
        }

        public virtual IAbstractDiagramRegion AbstractDiagramRegion { get; set; }
    }
}
