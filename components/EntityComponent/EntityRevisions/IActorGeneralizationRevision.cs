namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IActorGeneralization at one revision point.
    /// </summary>
    public class IActorGeneralizationRevision : IElementRevision
    {
        /// <summary>The revised IActorGeneralization; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IActorGeneralizationId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IActorGeneralizationRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
