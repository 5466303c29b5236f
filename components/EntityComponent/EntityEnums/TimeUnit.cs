/*
 * The TimeUnit values are DefaultValue = 0, which is the default, then Days = 1 and Hours = 2.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum TimeUnit
    {
        DefaultValue = 0,
        Days,
        Hours
    }
}
