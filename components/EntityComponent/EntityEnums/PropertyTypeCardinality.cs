/*
 * PropertyTypeCardinality has one member, Single; its value is 0, so it is the default.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum PropertyTypeCardinality
    {
        Single = 0
    }
}
