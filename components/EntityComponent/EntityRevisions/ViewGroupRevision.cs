namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ViewGroup at one revision point.
    /// </summary>
    public class ViewGroupRevision : IElementRevision
    {
        /// <summary>The revised ViewGroup; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ViewGroupId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ViewGroupRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
