namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IAbstractDiagramLane at one revision point.
    /// </summary>
    public class IAbstractDiagramLaneRevision : IDiagramElementRevision
    {
        /// <summary>The revised IAbstractDiagramLane; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IAbstractDiagramLaneId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IAbstractDiagramLaneRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
