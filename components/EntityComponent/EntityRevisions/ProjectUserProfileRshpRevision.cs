namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ProjectUserProfileRshp at one revision point.
    /// </summary>
    public class ProjectUserProfileRshpRevision : IDependsRelationshipRevision
    {
        /// <summary>The revised ProjectUserProfileRshp; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ProjectUserProfileRshpId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ProjectUserProfileRshpRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
