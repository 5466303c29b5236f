namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one TypeParameter at one revision point.
    /// </summary>
    public class TypeParameterRevision : ITypeRevision
    {
        /// <summary>The revised TypeParameter; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long TypeParameterId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long TypeParameterRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
