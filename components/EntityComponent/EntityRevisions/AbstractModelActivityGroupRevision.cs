namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one AbstractModelActivityGroup at one revision point.
    /// </summary>
    public class AbstractModelActivityGroupRevision : IElementRevision
    {
        /// <summary>The revised AbstractModelActivityGroup; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long AbstractModelActivityGroupId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long AbstractModelActivityGroupRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
