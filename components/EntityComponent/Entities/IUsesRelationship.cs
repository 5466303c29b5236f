/*
 * An element that names an included use case, with a note.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IUsesRelationship : IElement
    {
        public IUsesRelationship()
        {
        }

        public virtual IUseCase IncludedUseCase { get; set; }

        public virtual string Note { get; set; }
    }
}
