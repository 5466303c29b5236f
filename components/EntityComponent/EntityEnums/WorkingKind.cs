/*
 * WorkingKind has one member, Working; its value is 0, so an unset value is Working.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum WorkingKind
    {
        Working = 0
    }
}
