/*
 * EarnedValueCalculationMode has one member, PreviousValuePointwise; its value is 0, so it is the
 * default.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum EarnedValueCalculationMode
    {
        PreviousValuePointwise = 0
    }
}
