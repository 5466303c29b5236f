/*
 * FormUsageKind has one member, InstanceForm; its value is 0, so it is the default.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum FormUsageKind
    {
        InstanceForm = 0
    }
}
