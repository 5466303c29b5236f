/*
 * TaskInterval has one member, Hourly; its value is 0, so an unset value is Hourly.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum TaskInterval
    {
        Hourly = 0
    }
}
