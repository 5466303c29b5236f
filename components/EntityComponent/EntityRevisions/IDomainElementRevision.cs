namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IDomainElement at one revision point.
    /// </summary>
    public class IDomainElementRevision : IElementRevision
    {
        /// <summary>The revised IDomainElement; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IDomainElementId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IDomainElementRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
