namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one MultiReviewComment at one revision point.
    /// </summary>
    public class MultiReviewCommentRevision : IDependsRelationshipRevision
    {
        /// <summary>The revised MultiReviewComment; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long MultiReviewCommentId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long MultiReviewCommentRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
