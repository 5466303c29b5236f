/*
 * CalendarType has one member, Deviation; its value is 0, so an unset value is Deviation.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum CalendarType
    {
        Deviation = 0
    }
}
