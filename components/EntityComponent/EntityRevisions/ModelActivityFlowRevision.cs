namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ModelActivityFlow at one revision point.
    /// </summary>
    public class ModelActivityFlowRevision : IDependsRelationshipRevision
    {
        /// <summary>The revised ModelActivityFlow; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ModelActivityFlowId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ModelActivityFlowRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
