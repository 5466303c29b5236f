namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>
    /// Declares no members of its own beyond what IDependsRelationship brings.
    /// </summary>
    public class PatternComposition : IDependsRelationship
    {
        public PatternComposition()
        {
        }
    }
}
