namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IMethod at one revision point.
    /// </summary>
    public class IMethodRevision : IElementRevision
    {
        /// <summary>The revised IMethod; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IMethodId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IMethodRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
