/*
 * Relationship type that declares only an empty constructor and adds no members beyond
 * IDependsRelationship.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ReviewAttachment : IDependsRelationship
    {
        public ReviewAttachment()
        {
        }
    }
}
