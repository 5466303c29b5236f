/*
 * EarnedValueActivityCalculationKind has one member, NotConsidered; its value is 0, so it is the
 * default.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum EarnedValueActivityCalculationKind
    {
        NotConsidered = 0
    }
}
