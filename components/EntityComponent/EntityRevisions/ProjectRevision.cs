namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one Project at one revision point.
    /// </summary>
    public class ProjectRevision : IElementRevision
    {
        /// <summary>The revised Project; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ProjectId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ProjectRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
