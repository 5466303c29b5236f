/*
 * Weekday has one member, Sunday; its value is 0, so an unset value is Sunday.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum Weekday
    {
        Sunday = 0
    }
}
