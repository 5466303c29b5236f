/*
 * ActivityFlowKind has one member, ControlFlow; its value is 0, so it is the default.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ActivityFlowKind
    {
        ControlFlow = 0
    }
}
