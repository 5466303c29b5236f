namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one Review at one revision point.
    /// </summary>
    public class ReviewRevision : IElementRevision
    {
        /// <summary>The revised Review; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ReviewId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ReviewRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
