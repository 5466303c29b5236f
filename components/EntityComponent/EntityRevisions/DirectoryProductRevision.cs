namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one DirectoryProduct at one revision point.
    /// </summary>
    public class DirectoryProductRevision : IElementRevision
    {
        /// <summary>The revised DirectoryProduct; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long DirectoryProductId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long DirectoryProductRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
