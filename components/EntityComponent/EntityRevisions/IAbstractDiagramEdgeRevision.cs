namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IAbstractDiagramEdge at one revision point.
    /// </summary>
    public class IAbstractDiagramEdgeRevision : IDiagramElementRevision
    {
        /// <summary>The revised IAbstractDiagramEdge; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IAbstractDiagramEdgeId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IAbstractDiagramEdgeRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
