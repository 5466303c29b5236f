/*
 * FileExtensionKind has one member, Undefined; its value is 0, so it is the default.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum FileExtensionKind
    {
        Undefined = 0
    }
}
