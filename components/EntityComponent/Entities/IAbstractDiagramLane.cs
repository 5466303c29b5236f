/*
 * Diagram lane with an orientation, a start position and a width.
 */
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IAbstractDiagramLane : IDiagramElement
    {
        public IAbstractDiagramLane()
        {
        }

        public virtual OrientationKind Orientation { get; set; }

        public virtual double Start { get; set; }

        public virtual double Width { get; set; }
    }
}
