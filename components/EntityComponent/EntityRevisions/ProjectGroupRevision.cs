namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ProjectGroup at one revision point.
    /// </summary>
    public class ProjectGroupRevision : IElementRevision
    {
        /// <summary>The revised ProjectGroup; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ProjectGroupId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ProjectGroupRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
