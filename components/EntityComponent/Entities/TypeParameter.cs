/*
 * Derives from IType and adds one long value, Specifiers.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class TypeParameter : IType
    {
        public TypeParameter()
        {
        }

        public virtual long Specifiers { get; set; }
    }
}
