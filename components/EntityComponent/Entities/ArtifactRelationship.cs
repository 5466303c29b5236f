/*
 * An IDependsRelationship type carrying only an Identifier string that starts empty.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ArtifactRelationship : IDependsRelationship
    {
        public ArtifactRelationship()
        {
        }

        public virtual string Identifier { get; set; } = string.Empty;
    }
}
