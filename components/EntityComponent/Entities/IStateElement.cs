/*
 * Common base of state elements; it adds nothing to IElement.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IStateElement : IElement
    {
        public IStateElement()
        {
        }
    }
}
