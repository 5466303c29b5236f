namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IAggregation at one revision point.
    /// </summary>
    public class IAggregationRevision : IElementRevision
    {
        /// <summary>The revised IAggregation; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IAggregationId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IAggregationRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
