/*
 * MailReceiveProtocolKind has one member, Unknown; its value is 0, so it is the default.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum MailReceiveProtocolKind
    {
        Unknown = 0
    }
}
