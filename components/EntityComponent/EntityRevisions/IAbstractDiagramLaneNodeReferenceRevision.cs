namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IAbstractDiagramLaneNodeReference at one revision point.
    /// </summary>
    public class IAbstractDiagramLaneNodeReferenceRevision : IDiagramElementRevision
    {
        /// <summary>The revised IAbstractDiagramLaneNodeReference; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IAbstractDiagramLaneNodeReferenceId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IAbstractDiagramLaneNodeReferenceRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
