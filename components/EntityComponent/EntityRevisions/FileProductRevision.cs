namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one FileProduct at one revision point.
    /// </summary>
    public class FileProductRevision : IElementRevision
    {
        /// <summary>The revised FileProduct; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long FileProductId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long FileProductRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
