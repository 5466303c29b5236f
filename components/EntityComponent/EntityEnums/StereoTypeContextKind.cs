/*
 * The StereoTypeContextKind values are Unspecified = 0, which is the default, and Global = 1.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum StereoTypeContextKind
    {
        Unspecified = 0,
        Global
    }
}
