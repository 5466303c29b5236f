/*
 * The WorkloadUnit values are DefaultValue = 0, which is the default, and Hours = 1.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum WorkloadUnit
    {
        DefaultValue = 0,
        Hours
    }
}
