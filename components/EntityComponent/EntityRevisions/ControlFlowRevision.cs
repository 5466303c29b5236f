namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ControlFlow at one revision point.
    /// </summary>
    public class ControlFlowRevision : IElementRevision
    {
        /// <summary>The revised ControlFlow; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ControlFlowId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ControlFlowRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
