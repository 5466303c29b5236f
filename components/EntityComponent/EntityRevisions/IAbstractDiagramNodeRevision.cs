namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IAbstractDiagramNode at one revision point.
    /// </summary>
    public class IAbstractDiagramNodeRevision : IDiagramElementRevision
    {
        /// <summary>The revised IAbstractDiagramNode; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IAbstractDiagramNodeId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IAbstractDiagramNodeRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
