/*
 * RoutingStrategy has one member, Direct; its value is 0, so an unset value is Direct.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum RoutingStrategy
    {
        Direct = 0
    }
}
