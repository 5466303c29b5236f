namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IAbstractDiagramRegionNodeReference at one revision point.
    /// </summary>
    public class IAbstractDiagramRegionNodeReferenceRevision : IDiagramElementRevision
    {
        /// <summary>The revised IAbstractDiagramRegionNodeReference; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IAbstractDiagramRegionNodeReferenceId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IAbstractDiagramRegionNodeReferenceRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
