/*
 * A Message type that adds its Chat, the sending DatabaseUser, and that user's full name as text.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ChatMessage : Message
    {
        public ChatMessage()
        {
        }

        public virtual Chat Chat { get; set; }

        public virtual DatabaseUser SendByUser { get; set; }

        public virtual string SendByUserFullName { get; set; }
    }
}
