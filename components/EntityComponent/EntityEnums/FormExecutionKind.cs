/*
 * FormExecutionKind has one member, Client; its value is 0, so an unset value is Client.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum FormExecutionKind
    {
        Client = 0
    }
}
