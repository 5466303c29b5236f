namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one CustomizedViewTypeComposition at one revision point.
    /// </summary>
    public class CustomizedViewTypeCompositionRevision : IElementRevision
    {
        /// <summary>The revised CustomizedViewTypeComposition; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long CustomizedViewTypeCompositionId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long CustomizedViewTypeCompositionRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
