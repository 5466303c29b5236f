namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ProjectGroupProfileRshp at one revision point.
    /// </summary>
    public class ProjectGroupProfileRshpRevision : IDependsRelationshipRevision
    {
        /// <summary>The revised ProjectGroupProfileRshp; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ProjectGroupProfileRshpId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ProjectGroupProfileRshpRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
