namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IAbstractUniqueEdgePart at one revision point.
    /// </summary>
    public class IAbstractUniqueEdgePartRevision : IDiagramElementRevision
    {
        /// <summary>The revised IAbstractUniqueEdgePart; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IAbstractUniqueEdgePartId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IAbstractUniqueEdgePartRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
