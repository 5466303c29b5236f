/*
 * Relationship that carries one review comment, a necessity flag, accumulated comment text and an
 * optional MultiReviewComment.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ReviewCommentRship : IDependsRelationship
    {
        public ReviewCommentRship()
        {
        }

        public virtual string Comment { get; set; }

        public virtual string CumulativeReviewComments { get; set; }

        public virtual bool IsNecessary { get; set; }

        public virtual MultiReviewComment MultiReviewComment { get; set; }
    }
}
