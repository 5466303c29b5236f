/*
 * ActivitySchedulingKind has one member, WithWorkload; its value is 0, so it is the default.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ActivitySchedulingKind
    {
        WithWorkload = 0
    }
}
