namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IUseCaseGeneralization at one revision point.
    /// </summary>
    public class IUseCaseGeneralizationRevision : IElementRevision
    {
        /// <summary>The revised IUseCaseGeneralization; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IUseCaseGeneralizationId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IUseCaseGeneralizationRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
