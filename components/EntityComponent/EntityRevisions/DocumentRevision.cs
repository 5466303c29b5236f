namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one Document at one revision point.
    /// </summary>
    public class DocumentRevision : IElementRevision
    {
        /// <summary>The revised Document; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long DocumentId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long DocumentRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
