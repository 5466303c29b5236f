/*
 * ActivityCalculationMode has one member, Manually; its value is 0, so it is the default.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ActivityCalculationMode
    {
        Manually = 0
    }
}
