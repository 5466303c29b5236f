namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one DirectoryProductReference at one revision point.
    /// </summary>
    public class DirectoryProductReferenceRevision : IElementRevision
    {
        /// <summary>The revised DirectoryProductReference; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long DirectoryProductReferenceId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long DirectoryProductReferenceRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
