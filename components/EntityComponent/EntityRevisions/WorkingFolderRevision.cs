namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one WorkingFolder at one revision point.
    /// </summary>
    public class WorkingFolderRevision : IDependsRelationshipRevision
    {
        /// <summary>The revised WorkingFolder; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long WorkingFolderId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long WorkingFolderRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
