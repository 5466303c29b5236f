namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one UseCaseAttachRship at one revision point.
    /// </summary>
    public class UseCaseAttachRshipRevision : IDependsRelationshipRevision
    {
        /// <summary>The revised UseCaseAttachRship; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long UseCaseAttachRshipId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long UseCaseAttachRshipRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
