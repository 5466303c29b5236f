/*
 * ImportKind has one member, UCCopySource; its value is 0, so an unset value is UCCopySource.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ImportKind
    {
        UCCopySource = 0
    }
}
