namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one Mailbox at one revision point.
    /// </summary>
    public class MailboxRevision : IElementRevision
    {
        /// <summary>The revised Mailbox; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long MailboxId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long MailboxRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
