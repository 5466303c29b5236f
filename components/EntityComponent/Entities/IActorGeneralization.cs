/*
 * Generalization element that points to a generalized actor and carries a note.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IActorGeneralization : IElement
    {
        public IActorGeneralization()
        {
        }

        public virtual IActor GeneralizedActor { get; set; }

        public virtual string Note { get; set; }
    }
}
