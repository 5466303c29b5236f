/*
 * Adds no members to IDependsRelationship, and its constructor does nothing.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class MultiReviewAttachmentRship : IDependsRelationship
    {
        public MultiReviewAttachmentRship()
        {
        }
    }
}
