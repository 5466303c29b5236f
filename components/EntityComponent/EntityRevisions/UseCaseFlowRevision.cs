namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one UseCaseFlow at one revision point.
    /// </summary>
    public class UseCaseFlowRevision : IElementRevision
    {
        /// <summary>The revised UseCaseFlow; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long UseCaseFlowId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long UseCaseFlowRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
