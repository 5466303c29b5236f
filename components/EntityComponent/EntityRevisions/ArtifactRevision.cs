namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one Artifact at one revision point.
    /// </summary>
    public class ArtifactRevision : IElementRevision
    {
        /// <summary>The revised Artifact; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ArtifactId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ArtifactRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
