namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IDiagramElement at one revision point.
    /// </summary>
    public class IDiagramElementRevision : IElementRevision
    {
        /// <summary>The revised IDiagramElement; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IDiagramElementId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IDiagramElementRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
