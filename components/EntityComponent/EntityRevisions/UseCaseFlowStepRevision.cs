namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one UseCaseFlowStep at one revision point.
    /// </summary>
    public class UseCaseFlowStepRevision : IElementRevision
    {
        /// <summary>The revised UseCaseFlowStep; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long UseCaseFlowStepId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long UseCaseFlowStepRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
