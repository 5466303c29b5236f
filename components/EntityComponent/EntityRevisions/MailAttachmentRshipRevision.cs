namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one MailAttachmentRship at one revision point.
    /// </summary>
    public class MailAttachmentRshipRevision : IDependsRelationshipRevision
    {
        /// <summary>The revised MailAttachmentRship; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long MailAttachmentRshipId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long MailAttachmentRshipRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
