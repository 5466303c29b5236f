/*
 * ClassExtensionPointConstraintKind has one member, __UNDEFINED; its value is 0, so it is the
 * default.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ClassExtensionPointConstraintKind
    {
        __UNDEFINED = 0
    }
}
