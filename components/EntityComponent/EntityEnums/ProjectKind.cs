/*
 * The ProjectKind values are None = 0, which is the default, and Template = 1.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ProjectKind
    {
        None = 0,
        Template
    }
}
