namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ReviewAttachment at one revision point.
    /// </summary>
    public class ReviewAttachmentRevision : IDependsRelationshipRevision
    {
        /// <summary>The revised ReviewAttachment; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ReviewAttachmentId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ReviewAttachmentRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
