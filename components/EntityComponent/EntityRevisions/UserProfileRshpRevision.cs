namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one UserProfileRshp at one revision point.
    /// </summary>
    public class UserProfileRshpRevision : IDependsRelationshipRevision
    {
        /// <summary>The revised UserProfileRshp; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long UserProfileRshpId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long UserProfileRshpRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
