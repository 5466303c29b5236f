/*
 * ActivityRestrictionKind has one member, Earliest; its value is 0, so it is the default.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ActivityRestrictionKind
    {
        Earliest = 0
    }
}
