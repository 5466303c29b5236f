namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one User at one revision point.
    /// </summary>
    public class UserRevision : IElementRevision
    {
        /// <summary>The revised User; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long UserId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long UserRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
