/*
 * PropertyTypeType has one member, Text; its value is 0, so an unset value is Text.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum PropertyTypeType
    {
        Text = 0
    }
}
