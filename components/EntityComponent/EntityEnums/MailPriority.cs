/*
 * MailPriority has one member, Normal; its value is 0, so an unset value is Normal.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum MailPriority
    {
        Normal = 0
    }
}
