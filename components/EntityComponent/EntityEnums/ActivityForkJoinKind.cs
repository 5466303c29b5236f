/*
 * ActivityForkJoinKind has one member, StandardFork; its value is 0, so it is the default.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ActivityForkJoinKind
    {
        StandardFork = 0
    }
}
