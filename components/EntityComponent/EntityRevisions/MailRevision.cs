namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one Mail at one revision point.
    /// </summary>
    public class MailRevision : IElementRevision
    {
        /// <summary>The revised Mail; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long MailId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long MailRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
