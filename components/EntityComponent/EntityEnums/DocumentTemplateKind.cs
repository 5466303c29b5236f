/*
 * DocumentTemplateKind has one member, BuiltIn; its value is 0, so it is the default.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum DocumentTemplateKind
    {
        BuiltIn = 0
    }
}
