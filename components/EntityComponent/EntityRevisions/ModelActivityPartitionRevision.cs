namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ModelActivityPartition at one revision point.
    /// </summary>
    public class ModelActivityPartitionRevision : AbstractModelActivityGroupRevision
    {
        /// <summary>The revised ModelActivityPartition; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ModelActivityPartitionId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ModelActivityPartitionRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
