namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one HierarchicalQuery at one revision point.
    /// </summary>
    public class HierarchicalQueryRevision : IElementRevision
    {
        /// <summary>The revised HierarchicalQuery; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long HierarchicalQueryId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long HierarchicalQueryRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
