/*
 * The ByteArrayFormat values are None = 0, which is the default, and Text = 1.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ByteArrayFormat
    {
        None = 0,
        Text
    }
}
