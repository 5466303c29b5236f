namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ValueStream at one revision point.
    /// </summary>
    public class ValueStreamRevision : IElementRevision
    {
        /// <summary>The revised ValueStream; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ValueStreamId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ValueStreamRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
