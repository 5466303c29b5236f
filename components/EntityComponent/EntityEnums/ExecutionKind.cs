/*
 * The ExecutionKind values are Full = 0, which is the default, and ContainerQuery = 1.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ExecutionKind
    {
        Full = 0,
        ContainerQuery
    }
}
