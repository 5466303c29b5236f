/*
 * ReasonForSendingSystemNotification has one member, NewMessageAvailable; its value is 0, so it is
 * the default.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ReasonForSendingSystemNotification
    {
        NewMessageAvailable = 0
    }
}
