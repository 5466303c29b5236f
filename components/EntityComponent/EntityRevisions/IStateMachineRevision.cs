namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IStateMachine at one revision point.
    /// </summary>
    public class IStateMachineRevision : IElementRevision
    {
        /// <summary>The revised IStateMachine; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IStateMachineId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IStateMachineRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
