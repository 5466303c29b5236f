/*
 * Base for type elements such as IDelegate and IEnumeration, adding a scope and a technical name
 * that starts empty.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IType : IElement
    {
        public IType()
        {
        }

        public virtual TypeScope Scope { get; set; }

        public virtual string TechnicalName { get; set; } = string.Empty;
    }
}
