namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one FileProductReference at one revision point.
    /// </summary>
    public class FileProductReferenceRevision : IElementRevision
    {
        /// <summary>The revised FileProductReference; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long FileProductReferenceId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long FileProductReferenceRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
