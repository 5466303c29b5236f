namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one UseCaseFlowRshp at one revision point.
    /// </summary>
    public class UseCaseFlowRshpRevision : IDependsRelationshipRevision
    {
        /// <summary>The revised UseCaseFlowRshp; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long UseCaseFlowRshpId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long UseCaseFlowRshpRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
