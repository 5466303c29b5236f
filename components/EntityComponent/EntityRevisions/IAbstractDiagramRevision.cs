namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IAbstractDiagram at one revision point.
    /// </summary>
    public class IAbstractDiagramRevision : IDiagramElementRevision
    {
        /// <summary>The revised IAbstractDiagram; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IAbstractDiagramId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IAbstractDiagramRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
