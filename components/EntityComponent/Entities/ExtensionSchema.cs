/*
 * Element holding a schema string with a description, an entity or wrapper type name and a context
 * stereotype; EntityOrWrapperType starts empty, and the others start null.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ExtensionSchema : IElement
    {
        public ExtensionSchema()
        {
        }

        public virtual IStereoType ContextStereoType { get; set; }

        public virtual string Description { get; set; }

        public virtual string EntityOrWrapperType { get; set; } = string.Empty;

        public virtual string Schema { get; set; }
    }
}
