namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ActivityRealizePackageRship at one revision point.
    /// </summary>
    public class ActivityRealizePackageRshipRevision : IDependsRelationshipRevision
    {
        /// <summary>The revised ActivityRealizePackageRship; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ActivityRealizePackageRshipId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ActivityRealizePackageRshipRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
