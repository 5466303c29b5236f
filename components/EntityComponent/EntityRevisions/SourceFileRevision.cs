namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one SourceFile at one revision point.
    /// </summary>
    public class SourceFileRevision : IElementRevision
    {
        /// <summary>The revised SourceFile; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long SourceFileId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long SourceFileRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
