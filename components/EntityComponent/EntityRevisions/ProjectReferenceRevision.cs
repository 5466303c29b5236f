namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ProjectReference at one revision point.
    /// </summary>
    public class ProjectReferenceRevision : IDependsRelationshipRevision
    {
        /// <summary>The revised ProjectReference; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ProjectReferenceId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ProjectReferenceRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
