/*
 * A Message subtype that adds no members, and its constructor does nothing.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class NotificationMessage : Message
    {
        public NotificationMessage()
        {
        }
    }
}
