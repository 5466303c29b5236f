/*
 * An element kind that adds nothing to IElement.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IUninterpretedTextField : IElement
    {
        public IUninterpretedTextField()
        {
        }
    }
}
