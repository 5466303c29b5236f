/*
 * OrganizationKind has one member, Demo; its value is 0, so an unset value is Demo.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum OrganizationKind
    {
        Demo = 0
    }
}
