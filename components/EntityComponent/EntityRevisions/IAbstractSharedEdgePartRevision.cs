namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IAbstractSharedEdgePart at one revision point.
    /// </summary>
    public class IAbstractSharedEdgePartRevision : IDiagramElementRevision
    {
        /// <summary>The revised IAbstractSharedEdgePart; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IAbstractSharedEdgePartId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IAbstractSharedEdgePartRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
