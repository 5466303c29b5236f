/*
 * The AccessRight values are None = 0, which is the default, then Default = 1, Undefined = 2 and
 * All = 3.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum AccessRight
    {
        None = 0,
        Default,
        Undefined,
        All
    }
}
