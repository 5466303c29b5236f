namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one UseCaseStory at one revision point.
    /// </summary>
    public class UseCaseStoryRevision : IElementRevision
    {
        /// <summary>The revised UseCaseStory; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long UseCaseStoryId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long UseCaseStoryRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
