/*
 * ExtensionParameterType has one member, Custom; its value is 0, so an unset value is Custom.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ExtensionParameterType
    {
        Custom = 0
    }
}
