/*
 * A parameter element with a technical name, a type and two long-valued fields, Constant and
 * Specifiers.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IParameter : IElement
    {
        public IParameter()
        {
        }

        public virtual long Constant { get; set; }

        public virtual long Specifiers { get; set; }

        public virtual string TechnicalName { get; set; } = string.Empty;

        public virtual IType Type { get; set; }
    }
}
