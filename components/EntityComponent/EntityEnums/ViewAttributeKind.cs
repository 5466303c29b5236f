/*
 * ViewAttributeKind has one member, Unbound; its value is 0, so an unset value is Unbound.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ViewAttributeKind
    {
        Unbound = 0
    }
}
