/*
 * FormReferenceKind has one member, Description; its value is 0, so it is the default.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum FormReferenceKind
    {
        Description = 0
    }
}
