namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IType at one revision point.
    /// </summary>
    public class ITypeRevision : IElementRevision
    {
        /// <summary>The revised IType; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ITypeId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ITypeRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
