namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ElementGroup at one revision point.
    /// </summary>
    public class ElementGroupRevision : IElementRevision
    {
        /// <summary>The revised ElementGroup; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ElementGroupId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ElementGroupRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
