namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IAbstractDiagramRegion at one revision point.
    /// </summary>
    public class IAbstractDiagramRegionRevision : IDiagramElementRevision
    {
        /// <summary>The revised IAbstractDiagramRegion; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IAbstractDiagramRegionId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IAbstractDiagramRegionRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
