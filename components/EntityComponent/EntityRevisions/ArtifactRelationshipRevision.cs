namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ArtifactRelationship at one revision point.
    /// </summary>
    public class ArtifactRelationshipRevision : IDependsRelationshipRevision
    {
        /// <summary>The revised ArtifactRelationship; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ArtifactRelationshipId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ArtifactRelationshipRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
