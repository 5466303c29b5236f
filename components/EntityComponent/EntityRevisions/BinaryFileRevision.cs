namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one BinaryFile at one revision point.
    /// </summary>
    public class BinaryFileRevision : IElementRevision
    {
        /// <summary>The revised BinaryFile; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long BinaryFileId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long BinaryFileRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
