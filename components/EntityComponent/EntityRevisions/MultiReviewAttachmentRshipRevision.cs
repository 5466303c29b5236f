namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one MultiReviewAttachmentRship at one revision point.
    /// </summary>
    public class MultiReviewAttachmentRshipRevision : IDependsRelationshipRevision
    {
        /// <summary>The revised MultiReviewAttachmentRship; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long MultiReviewAttachmentRshipId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long MultiReviewAttachmentRshipRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
