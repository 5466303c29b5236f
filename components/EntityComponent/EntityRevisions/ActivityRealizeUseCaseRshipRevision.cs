namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ActivityRealizeUseCaseRship at one revision point.
    /// </summary>
    public class ActivityRealizeUseCaseRshipRevision : IDependsRelationshipRevision
    {
        /// <summary>The revised ActivityRealizeUseCaseRship; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ActivityRealizeUseCaseRshipId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ActivityRealizeUseCaseRshipRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
