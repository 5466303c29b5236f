namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IActor at one revision point.
    /// </summary>
    public class IActorRevision : IElementRevision
    {
        /// <summary>The revised IActor; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IActorId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IActorRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
