namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one MultiReview at one revision point.
    /// </summary>
    public class MultiReviewRevision : IElementRevision
    {
        /// <summary>The revised MultiReview; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long MultiReviewId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long MultiReviewRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
