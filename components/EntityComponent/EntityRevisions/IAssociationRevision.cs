namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IAssociation at one revision point.
    /// </summary>
    public class IAssociationRevision : IElementRevision
    {
        /// <summary>The revised IAssociation; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IAssociationId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IAssociationRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
