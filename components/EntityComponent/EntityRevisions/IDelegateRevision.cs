namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IDelegate at one revision point.
    /// </summary>
    public class IDelegateRevision : ITypeRevision
    {
        /// <summary>The revised IDelegate; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IDelegateId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IDelegateRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
