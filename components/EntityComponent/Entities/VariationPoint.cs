/*
 * Element type that adds no members of its own beyond its base.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class VariationPoint : IElement
    {
        public VariationPoint()
        {
        }
    }
}
