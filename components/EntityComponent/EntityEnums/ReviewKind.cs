/*
 * The ReviewKind values are None = 0, which is the default, and DecisionMade = 1.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ReviewKind
    {
        None = 0,
        DecisionMade
    }
}
