/*
 * A relationship carrying one comment, a cumulative comment string and a necessity flag; the last
 * two share names with properties of MultiReview.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class MultiReviewComment : IDependsRelationship
    {
        public MultiReviewComment()
        {
        }

        public virtual string Comment { get; set; }

        public virtual string CumulativeReviewComments { get; set; }

        public virtual bool IsNecessary { get; set; }
    }
}
