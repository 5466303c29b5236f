namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ReviewCommentRship at one revision point.
    /// </summary>
    public class ReviewCommentRshipRevision : IDependsRelationshipRevision
    {
        /// <summary>The revised ReviewCommentRship; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ReviewCommentRshipId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ReviewCommentRshipRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
