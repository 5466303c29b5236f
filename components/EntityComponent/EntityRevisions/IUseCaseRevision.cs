namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IUseCase at one revision point.
    /// </summary>
    public class IUseCaseRevision : IElementRevision
    {
        /// <summary>The revised IUseCase; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IUseCaseId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IUseCaseRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
