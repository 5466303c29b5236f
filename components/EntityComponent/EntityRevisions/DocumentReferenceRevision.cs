namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one DocumentReference at one revision point.
    /// </summary>
    public class DocumentReferenceRevision : IDependsRelationshipRevision
    {
        /// <summary>The revised DocumentReference; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long DocumentReferenceId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long DocumentReferenceRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
