namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IState at one revision point.
    /// </summary>
    public class IStateRevision : IStateElementRevision
    {
        /// <summary>The revised IState; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IStateId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IStateRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
