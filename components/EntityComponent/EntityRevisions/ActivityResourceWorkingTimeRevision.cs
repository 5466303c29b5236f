namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ActivityResourceWorkingTime at one revision point.
    /// </summary>
    public class ActivityResourceWorkingTimeRevision : IElementRevision
    {
        /// <summary>The revised ActivityResourceWorkingTime; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ActivityResourceWorkingTimeId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ActivityResourceWorkingTimeRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
