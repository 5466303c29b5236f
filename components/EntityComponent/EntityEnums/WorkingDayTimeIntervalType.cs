/*
 * WorkingDayTimeIntervalType has one member, Work; its value is 0, so it is the default.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum WorkingDayTimeIntervalType
    {
        Work = 0
    }
}
