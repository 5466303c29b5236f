/*
 * An element linking to the use case it generalizes, with a note.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IUseCaseGeneralization : IElement
    {
        public IUseCaseGeneralization()
        {
        }

        public virtual IUseCase GeneralizedUseCase { get; set; }

        public virtual string Note { get; set; }
    }
}
