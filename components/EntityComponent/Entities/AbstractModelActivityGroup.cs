/*
 * Declares a type with no members beyond what IElement brings in.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class AbstractModelActivityGroup : IElement
    {
        public AbstractModelActivityGroup()
        {
        }
    }
}
