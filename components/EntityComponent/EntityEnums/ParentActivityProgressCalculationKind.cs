/*
 * ParentActivityProgressCalculationKind has one member, None; its value is 0, so it is the
 * default.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ParentActivityProgressCalculationKind
    {
        None = 0
    }
}
