namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ModelActivityPartitionElement at one revision point.
    /// </summary>
    public class ModelActivityPartitionElementRevision : IDependsRelationshipRevision
    {
        /// <summary>The revised ModelActivityPartitionElement; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ModelActivityPartitionElementId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ModelActivityPartitionElementRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
