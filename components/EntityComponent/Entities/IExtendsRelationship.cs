/*
 * An element that records the use case it extends, with a note.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IExtendsRelationship : IElement
    {
        public IExtendsRelationship()
        {
        }

        public virtual IUseCase ExtendedUseCase { get; set; }

        public virtual string Note { get; set; }
    }
}
