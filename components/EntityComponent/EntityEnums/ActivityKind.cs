/*
 * ActivityKind has one member, Work; its value is 0, so an unset value is Work.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ActivityKind
    {
        Work = 0
    }
}
