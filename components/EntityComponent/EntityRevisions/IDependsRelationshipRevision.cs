namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IDependsRelationship at one revision point.
    /// </summary>
    public class IDependsRelationshipRevision : IElementRevision
    {
        /// <summary>The revised IDependsRelationship; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IDependsRelationshipId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IDependsRelationshipRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
