/*
 * HourlyRateDefaultKind has one member, FromTourPlanning; its value is 0, so it is the default.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum HourlyRateDefaultKind
    {
        FromTourPlanning = 0
    }
}
