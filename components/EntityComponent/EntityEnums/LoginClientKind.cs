/*
 * LoginClientKind has one member, SmartClient; its value is 0, so it is the default.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum LoginClientKind
    {
        SmartClient = 0
    }
}
