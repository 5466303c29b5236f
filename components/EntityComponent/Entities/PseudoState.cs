/*
 * State type for IStateElement that declares only an empty constructor and no members of its own.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class PseudoState : IStateElement
    {
        public PseudoState()
        {
        }
    }
}
