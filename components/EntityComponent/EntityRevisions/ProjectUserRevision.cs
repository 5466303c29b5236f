namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ProjectUser at one revision point.
    /// </summary>
    public class ProjectUserRevision : IElementRevision
    {
        /// <summary>The revised ProjectUser; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ProjectUserId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ProjectUserRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
