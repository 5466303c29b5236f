/*
 * TypeScope has one member, Undefined; its value is 0, so an unset value is Undefined.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum TypeScope
    {
        Undefined = 0
    }
}
