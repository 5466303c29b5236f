namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one Activity at one revision point.
    /// </summary>
    public class ActivityRevision : IElementRevision
    {
        /// <summary>The revised Activity; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ActivityId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ActivityRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
