/*
 * PackageSortKind has one member, None; its value is 0, so an unset value is None.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum PackageSortKind
    {
        None = 0
    }
}
