/*
 * InvokeType has one member, Unknown; its value is 0, so an unset value is Unknown.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum InvokeType
    {
        Unknown = 0
    }
}
