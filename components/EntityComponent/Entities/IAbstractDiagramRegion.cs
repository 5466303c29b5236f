/*
 * Diagram region given by its position (X, Y) and its extents (DX, DY).
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IAbstractDiagramRegion : IDiagramElement
    {
        public IAbstractDiagramRegion()
        {
        }

        public virtual double DX { get; set; }

        public virtual double DY { get; set; }

        public virtual double X { get; set; }

        public virtual double Y { get; set; }
    }
}
