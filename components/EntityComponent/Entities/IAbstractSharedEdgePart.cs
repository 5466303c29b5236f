/*
 * Shared part of a diagram edge whose waypoints are kept as text.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IAbstractSharedEdgePart : IDiagramElement
    {
        public IAbstractSharedEdgePart()
        {
        }

        public virtual string WaypointsAsString { get; set; } = string.Empty;
    }
}
