/*
 * Actor element with an abstract flag, a description and an identifier that starts empty.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IActor : IElement
    {
        public IActor()
        {
        }

        public virtual bool Abstract { get; set; }

        public virtual string ActorDescription { get; set; }

        public virtual string Identifier { get; set; } = string.Empty;
    }
}
