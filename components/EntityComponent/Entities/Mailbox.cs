/*
 * Adds no members to IElement, and its constructor does nothing.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class Mailbox : IElement
    {
        public Mailbox()
        {
        }
    }
}
