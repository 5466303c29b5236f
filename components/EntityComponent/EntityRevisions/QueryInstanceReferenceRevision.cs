namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one QueryInstanceReference at one revision point.
    /// </summary>
    public class QueryInstanceReferenceRevision : IDependsRelationshipRevision
    {
        /// <summary>The revised QueryInstanceReference; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long QueryInstanceReferenceId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long QueryInstanceReferenceRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
