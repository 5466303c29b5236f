namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one PseudoState at one revision point.
    /// </summary>
    public class PseudoStateRevision : IStateElementRevision
    {
        /// <summary>The revised PseudoState; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long PseudoStateId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long PseudoStateRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
