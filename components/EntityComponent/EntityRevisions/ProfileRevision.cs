namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one Profile at one revision point.
    /// </summary>
    public class ProfileRevision : IElementRevision
    {
        /// <summary>The revised Profile; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ProfileId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ProfileRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
