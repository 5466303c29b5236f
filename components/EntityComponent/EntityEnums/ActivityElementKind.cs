/*
 * ActivityElementKind has one member, Task; its value is 0, so it is the default.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ActivityElementKind
    {
        Task = 0
    }
}
