/*
 * Element that adds only a free-text note to its base.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class UseCaseStory : IElement
    {
        public UseCaseStory()
        {
        }

        public virtual string Note { get; set; }
    }
}
