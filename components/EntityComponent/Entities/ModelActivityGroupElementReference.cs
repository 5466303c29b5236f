/*
 * Links one activity element to one activity group through two references, both of which are null
 * until set.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ModelActivityGroupElementReference : IElement
    {
        public ModelActivityGroupElementReference()
        {
        }

        public virtual ModelActivityElement ModelActivityElement { get; set; }

        public virtual AbstractModelActivityGroup ModelActivityGroup { get; set; }
    }
}
