namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one CustomizedViewTypeContext at one revision point.
    /// </summary>
    public class CustomizedViewTypeContextRevision : IDependsRelationshipRevision
    {
        /// <summary>The revised CustomizedViewTypeContext; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long CustomizedViewTypeContextId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long CustomizedViewTypeContextRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
