namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IClassEvent at one revision point.
    /// </summary>
    public class IClassEventRevision : IElementRevision
    {
        /// <summary>The revised IClassEvent; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IClassEventId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IClassEventRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
